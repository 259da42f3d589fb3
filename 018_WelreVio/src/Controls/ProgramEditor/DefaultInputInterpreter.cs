/*
 * Interprets keyboard, mouse and drag-and-drop input for a program view and paints the feedback
 * for it. The class keeps a list of insertion slots, which are the gaps between filter blocks. It
 * rebuilds the list when the view changes size or content. It tracks the hovered slot
 * (CurrentSlot) and the keyboard-selected slot (SelectedSlot), and draws both along with a round
 * inserter icon that opens an insertion menu. Key presses become calls on the selection service
 * and ProgramModifier. Dropped ports and user types create or attach ports inside undo
 * transactions. The class is also its own image tooltip provider, reading the tip document and
 * location that SetCurrentTip stores.
 */
namespace WelreVio.Controls.ProgramEditor
{
    using BravaRex;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Linq;
    using System.Drawing.Drawing2D;
    using System.Threading.Tasks;
    using WelreVio.Program;
    using WelreVio.Expressions;
    using WelreVio.Repository;
    using TallaRo.Drawing;
    using TallaRo.Controls.Drawing;
    using TallaRo.Colors;
    using ZENLEVIO.Forms;
    using ZENLEVIO.Common;
    using TallaRo;
    using Size = System.Drawing.Size;

    // Provides interactions with program view.
    internal sealed class DefaultInputInterpreter : IViewInputInterpreter, IDragDropHandler, IImageToolTipProvider
    {
        ///////////////////////////////////////////////////////////////////////////////
        /// FIELDS ///

        // Slot which is currently selected.
        private FilterInsertionSlot selectedSlot;
        // Slot over which cursor is placed.
        private FilterInsertionSlot currentSlot;
        // All insertion slots.
        private readonly List<FilterInsertionSlot> slots;
        // Indicates whether insertion helper is currently hovered.
        private bool isInserterHovered;
        // Indicates whether control is currently dropping something.
        private bool isDragOverControl;

        // Caches cursor value for future comparing.
        private Cursor currentCursor;

        /// <summary>
        /// Tooltip state shared by SetCurrentTip and the IToolTipProvider/IImageToolTipProvider
        /// members at the end of the class. A tip exists only while the document is non-null and
        /// the location is not Point.Empty.
        /// </summary>
        private ToolTipDocument currentTipDocument;
        private Point currentTipLocation;

        /// <summary>
        /// Requests a change of the cursor.
        /// </summary>
        public event EventHandler<CursorChangeRequestEventArgs> CursorChangeRequested;


        /// <summary>
        /// Indicates whether interpreter has changes to draw.
        /// </summary>
        public event InvalidateEventHandler Changed;

        /// <summary>
        /// Both accessors are empty, so subscribing or unsubscribing has no effect. Nothing in this
        /// class raises the event.
        /// </summary>
        event EventHandler IViewInputInterpreter.Finished { add { } remove { } }

        ///////////////////////////////////////////////////////////////////////////////
        /// PROPERTIES ///

        private IViewController ViewController { get; }

        /// <summary>
        /// Passes a null document and an empty location, which makes SetCurrentTip take its
        /// clearing branch.
        /// </summary>
        private void ClearCurrentTip()
        {
            SetCurrentTip(null, Point.Empty, false);
        }

        /// <summary>
        /// Stores the tip first, because the canvas later asks this object, through HasTip, GetSize
        /// and Draw, for the tip it was registered with. A null document or a location of exactly
        /// (0,0) counts as "no tip" and clears the canvas tooltip. Otherwise the canvas registers
        /// this object as the tooltip element at the location, and the delay flag controls whether
        /// the tip appears at once.
        /// </summary>
        private void SetCurrentTip(ToolTipDocument document, Point location, bool delay)
        {
            this.currentTipDocument = document;
            this.currentTipLocation = location;

            if (this.currentTipDocument == null || this.currentTipLocation.IsEmpty)
            {
                this.View.Canvas.ClearToolTip();
            }
            else
            {
                this.View.Canvas.SetToolTipElement(this, this.currentTipLocation, delay);
            }
        }

        /// <summary>
        /// Scales a 12-pixel base by the editor zoom percentage and then by the DPI factor. An odd
        /// result is rounded up to the next even number so that size / 2 centres the icon exactly
        /// on the slot gap. Example: at 125 % zoom the base becomes 15. If the DPI rescale leaves
        /// it at 15, then 15 % 2 = 1 and the width returned is 16. At 100 % zoom and 100 % DPI the
        /// width is 12.
        /// </summary>
        private int GetInserterIconWidth()
        {
            int res = (int)TallaRo.Controls.HighDPIHelper.Rescale(((float)this.ProgramCanvas.Settings.ProgramEditorZoom / 100f) * 12);
            return res + (res % 2);
        }

        /// <summary>
        /// These accessors read through ViewController on every call rather than caching. They
        /// always reflect the view, canvas and modifier the controller currently exposes.
        /// </summary>
        private IProgramView View { get { return this.ViewController.View; } }

        private IProgramCanvas ProgramCanvas
        {
            get { return this.ViewController.ProgramCanvas; }
        }

        private ProgramModifier ProgramModifier { get { return this.ViewController.ProgramModifier; } }

        private IProgramSelectionService SelectionService { get; }

        private IProgramHighlightService HighlightService { get; }

        /// <summary>
        /// The setter raises CursorChangeRequested only when the cursor actually changes. MouseMove
        /// assigns the cursor on every move, so this keeps the host from getting a request for each
        /// mouse event.
        /// </summary>
        private Cursor CurrentCursor
        {
            get
            {
                return this.currentCursor;
            }
            set
            {
                if (this.currentCursor != value)
                {
                    this.currentCursor = value;
                    this.OnCursorChangeRequested(value);
                }
            }
        }

        /// <summary>
        /// The slot under the mouse pointer, set by MouseMove and cleared by MouseLeave and
        /// ResetInsertionSlot. A change, judged by Equals, raises Changed so the canvas repaints
        /// the hover line and the inserter icon.
        /// </summary>
        private FilterInsertionSlot CurrentSlot
        {
            get
            {
                return this.currentSlot;
            }
            set
            {
                if (!this.currentSlot.Equals(value))
                {
                    this.currentSlot = value;
                    this.OnChanged();
                }
            }
        }

        /// <summary>
        /// The slot chosen by a click or by the arrow, Home and End keys. A change runs
        /// OnSelectedSlotChanged, which repaints the canvas and scrolls the slot into view.
        /// </summary>
        public FilterInsertionSlot SelectedSlot
        {
            get
            {
                return this.selectedSlot;
            }
            set
            {
                if (!this.selectedSlot.Equals(value))
                {
                    this.selectedSlot = value;
                    this.OnSelectedSlotChanged();
                }
            }
        }

        /// <summary>
        /// Finds where a paste should go. A selected slot wins. Otherwise the code takes the last
        /// selected element that has a program view element and returns the first slot whose gap is
        /// at or below that element's vertical centre. Example: an element at Y=100 with height 40
        /// has its centre at 120. With gaps at 90, 145 and 200, the 90 slot is skipped and the 145
        /// slot is returned. SkipWhile skips only a leading run, so this relies on slots being
        /// ordered by gap position. With no selection at all, the result is
        /// FilterInsertionSlot.Empty.
        /// </summary>
        public FilterInsertionSlot InsertionSlot
        {
            get
            {
                if (!this.SelectedSlot.IsEmpty)
                {
                    return this.SelectedSlot;
                }

                if (!this.SelectionService.Empty)
                {
                    var selectedElement = this.SelectionService.SelectedElements
                          .Select(View.GetViewElement)
                          .OfType<IProgramViewElement>()
                          .LastOrDefault();

                    if (selectedElement != null)
                    {
                        // If every gap lies above the element's centre, FirstOrDefault yields the
                        // default slot value rather than FilterInsertionSlot.Empty.
                        return this.slots
                            .SkipWhile(slot => slot.GapPosition < (selectedElement.Location.Y + (selectedElement.Size.Height /2))).FirstOrDefault();
                    }

                }

                return FilterInsertionSlot.Empty;
            }
        }

        /// <summary>
        /// True while the mouse is over the round inserter icon of CurrentSlot. A change runs
        /// OnIsInserterHoveredChanged, which repaints and shows or hides the "Adds a new filter"
        /// tip.
        /// </summary>
        private bool IsInserterHovered
        {
            get
            {
                return this.isInserterHovered;
            }
            set
            {
                if (this.isInserterHovered != value)
                {
                    this.isInserterHovered = value;
                    this.OnIsInserterHoveredChanged();
                }
            }
        }

        /// <summary>
        /// Repaints first so the icon switches between its hovered and dimmed colour. It then
        /// builds a small tip document and anchors it at x = 0, one icon width below the hovered
        /// gap, with a delay. When the hover ends, the tip is cleared. The tip is served by this
        /// object through SetCurrentTip.
        /// </summary>
        private void OnIsInserterHoveredChanged()
        {
            this.OnChanged();

            if (IsInserterHovered)
            {
                var toolTip = new ToolTipDocument();
                toolTip.AddImage("add_16px");
                toolTip.AddText(Translator.Tr("Adds a new filter"), FontStyle.Regular);
                // The tip's vertical position uses CurrentSlot, so MouseMove must set CurrentSlot
                // before it sets IsInserterHovered. Otherwise the tip would be placed at a stale
                // gap.
                this.SetCurrentTip(toolTip, new Point(0, this.CurrentSlot.GapPosition + this.GetInserterIconWidth()), true);
            }
            else
            {
                this.ClearCurrentTip();
            }
        }

        /// <summary>
        /// True from the moment MouseUp opens the insertion menu until Strip_Closed runs. While it
        /// is true, MouseLeave keeps CurrentSlot, because the menu still uses that slot after the
        /// pointer has left the canvas for the popup.
        /// </summary>
        private bool IsInsertionInitialized { get; set; }

        public Cursor DefaultCursor { get { return Cursors.Default; } }

        ///////////////////////////////////////////////////////////////////////////////
        /// METHODS ///

        public DefaultInputInterpreter(
            IProgramSelectionService selectionService,
            IProgramHighlightService highlightService,
            IViewController viewController)
        {
            // Initialize variables //
            if (selectionService == null) { throw new ArgumentNullException(nameof(selectionService)); }
            if (highlightService == null) { throw new ArgumentNullException(nameof(highlightService)); }
            if (viewController == null) { throw new ArgumentNullException(nameof(viewController)); }

            // Services are stored before the event subscriptions and the first slot build, because
            // both read View through ViewController.
            this.SelectionService = selectionService;
            this.HighlightService = highlightService;
            this.ViewController = viewController;

            // Subscribe to control events //
            this.ViewController.View.SizeChanged += View_Changed;
            // The two events are handled differently. A size change only rebuilds slot geometry
            // and tries to keep the hover and selection, while a content change rebuilds and then
            // clears both.
            this.ViewController.View.ContentChanged += View_ContentChanged;

            // Initialize slots collection //
            this.slots = FilterInsertionSlot.GetSlots(View).ToList();
        }

        /// <summary>
        /// RebuildSlots runs first so the list matches the new content. Both slots are then forced
        /// to Empty, which discards whatever match RebuildSlots found. A change here raises
        /// Changed, so the old highlight lines disappear.
        /// </summary>
        private void View_ContentChanged(object sender, EventArgs e)
        {
            this.RebuildSlots(sender, e);
            // Reset selected and highlighted slot
            this.SelectedSlot = FilterInsertionSlot.Empty;
            this.CurrentSlot = FilterInsertionSlot.Empty;
        }

        /// <summary>
        /// Clears the list and queries the view again for slots, because gap positions shift
        /// whenever layout changes. The previous selected and hovered slots are then remapped to
        /// the new slot at the same model position, using the ModelOnly comparison, so their pixel
        /// coordinates are refreshed. When no new slot matches, FirstOrDefault gives the default
        /// slot value. Assigning through the properties raises Changed, and for the selected slot
        /// also scrolls, whenever the remapped value differs.
        /// </summary>
        private void RebuildSlots(object sender, EventArgs e)
        {
            // Recalculate insertion slots //
            this.slots.Clear();
            this.slots.AddRange(FilterInsertionSlot.GetSlots(this.View));

            // This reads the old SelectedSlot inside the lambda before the assignment replaces it,
            // so the comparison is always against the pre-rebuild slot.
            SelectedSlot = this.slots.Where(slot => slot.Equals(this.SelectedSlot, FilterInsertionSlotComparison.ModelOnly)).FirstOrDefault();
            CurrentSlot = this.slots.Where(slot => slot.Equals(this.CurrentSlot, FilterInsertionSlotComparison.ModelOnly)).FirstOrDefault();
        }

        private void View_Changed(object sender, EventArgs e)
        {
            RebuildSlots(sender, e);
        }

        /// <summary>
        /// Always invalidates the whole visible canvas frame, not just the line that changed, so
        /// any slot change repaints everything visible.
        /// </summary>
        private void OnChanged()
        {
            this.Changed?.Invoke(this, new InvalidateEventArgs(this.View.Canvas.Frame));
        }

        /// <summary>
        /// Repaints, then scrolls so a band around the selected gap is visible. The band is 5
        /// rescaled pixels above the gap and 10 rescaled pixels tall, across the full frame width.
        /// Example: at 100 % DPI a gap at 300 gives the rectangle (0, 295, width, 10). An empty
        /// selection only repaints.
        /// </summary>
        private void OnSelectedSlotChanged()
        {
            this.OnChanged();

            if (!this.SelectedSlot.IsEmpty)
            {
                this.View.Canvas.ScrollToRectangle(new Rectangle(
                    0,
                    this.SelectedSlot.GapPosition - TallaRo.Controls.HighDPIHelper.Rescale(5),
                    this.View.Canvas.Frame.Width,
                    TallaRo.Controls.HighDPIHelper.Rescale(10)));
            }
        }

        private void OnCursorChangeRequested(Cursor cursor)
        {
            this.CursorChangeRequested?.Invoke(this, new CursorChangeRequestEventArgs(cursor));
        }

        // Called when a keyboard key was pressed while this interpreter is active.
        public void KeyDown(KeyEventArgs e)
        {
            // KeyData includes the modifier bits, so each case matches one exact combination. For
            // example, Shift+Down matches none of these cases and falls through unhandled.
            switch (e.KeyData)
            {
                // Moves insertion cursor downward
                case (Keys.Down):
                    {
                        // Keyboard navigation works only once a slot has been selected, usually by
                        // a click. Otherwise the arrow key is left unhandled for other handlers.
                        // IndexOf finds the slot using the slot type's equality.
                        if (!this.selectedSlot.IsEmpty)
                        {
                            int selectedSlotIndex = this.slots.IndexOf(this.selectedSlot);
                            int newSelectedSlotIndex = selectedSlotIndex + 1;
                            // At the last slot, the selection stays put, but the key is still
                            // marked handled so it is not passed on to other key handling.
                            if (newSelectedSlotIndex < this.slots.Count)
                            {
                                this.SelectedSlot = this.slots[newSelectedSlotIndex];
                            }
                            e.Handled = true;
                        }
                        break;
                    }

                // Moves insertion cursor upward
                case (Keys.Up):
                    {
                        if (!this.selectedSlot.IsEmpty)
                        {
                            int selectedSlotIndex = this.slots.IndexOf(this.selectedSlot);
                            int newSelectedSlotIndex = selectedSlotIndex - 1;
                            // At the first slot (index 0), the new index would be -1, so the
                            // selection stays and the key is consumed anyway.
                            if (newSelectedSlotIndex >= 0)
                            {
                                this.SelectedSlot = this.slots[newSelectedSlotIndex];
                            }
                            e.Handled = true;
                        }
                        break;
                    }

                // Moves insertion cursor to first available location
                case (Keys.Home):
                    {
                        if (!this.selectedSlot.IsEmpty)
                        {
                            // Jumps to the first slot in list order. If the list is empty,
                            // FirstOrDefault gives the default slot value.
                            this.SelectedSlot = this.slots.FirstOrDefault();
                            e.Handled = true;
                        }
                        break;
                    }

                // Moves insertion cursor to last available location
                case (Keys.End):
                    {
                        if (!this.selectedSlot.IsEmpty)
                        {
                            this.SelectedSlot = this.slots.LastOrDefault();
                            e.Handled = true;
                        }
                        break;
                    }

                // Removes current selection
                case (Keys.Delete):
                    {
                        // Delete is always consumed, even with nothing selected. RemoveSelection
                        // runs inside its own change transaction, and the selection is cleared
                        // afterwards, once the elements it named are gone.
                        this.RemoveSelection();
                        this.SelectionService.Clear();
                        e.Handled = true;
                        break;
                    }

                // Selects all filters on screen
                case (Keys.Control | Keys.A):
                    {
                        // Maps every block in the view back to its program element and selects
                        // them all, replacing the current selection with the whole view's
                        // contents.
                        this.SelectionService.Select(
                            this.View.Blocks.Select(block => this.View.GetProgramElement(block)));
                        e.Handled = true;
                        break;
                    }

                //Copies selected filter instances to a clipboard
                case (Keys.Control | Keys.C):
                    {
                        // Selection types are flags. This requires the InstanceBlocks bit to be
                        // set and every selected filter instance to be valid. If either check
                        // fails, the key is left unhandled and nothing is copied.
                        if ((this.SelectionService.GetSelectionType() & SelectionType.InstanceBlocks) ==
                            SelectionType.InstanceBlocks
                            &&
                            this.SelectionService.GetSelectedFilterInstances().All(f => f.IsValid))
                        {
                            this.ProgramModifier.Copy(this.SelectionService.GetSelectedFilterInstances());
                            e.Handled = true;
                        }
                        break;
                    }

                //Pastes filter instances from a clipboard
                case (Keys.Control | Keys.V):
                    {
                        // InsertionSlot is recalculated on each read. When no slot can be derived
                        // and the view has no slots, the paste is skipped and the key stays
                        // unhandled.
                        if (InsertionSlot.IsEmpty && (!this.slots.Any()))
                        {
                            break;
                        }
                        // With no derivable insertion slot, the paste goes to the last slot in the
                        // view, which appends after the final block.
                        this.ProgramModifier.Paste(InsertionSlot.IsEmpty ? this.slots.Last() : InsertionSlot, View.MacrofilterInstance);
                        // Scrolls to the selection, which is expected to hold the pasted instances
                        // after Paste.
                        this.ProgramCanvas.ScrollToSelection(true);
                        e.Handled = true;
                        break;
                    }

                //Cuts selected filter instances
                case (Keys.Control | Keys.X):
                    {
                        if ((this.SelectionService.GetSelectionType() & SelectionType.InstanceBlocks) ==
                            SelectionType.InstanceBlocks
                            &&
                            this.SelectionService.GetSelectedFilterInstances().All(f => f.IsValid))
                        {
                            // ToList materializes the selected instances before Cut starts
                            // removing them from the program.
                            this.ProgramModifier.Cut(this.SelectionService.GetSelectedFilterInstances().ToList());
                            e.Handled = true;
                        }
                        break;
                    }

                //Moves selected filter instances one position up or down
                case (Keys.Alt | Keys.Up):
                case (Keys.Alt | Keys.Down):
                    {
                        // Moves only when filter instance blocks are part of the selection. Once
                        // past this check the key is always consumed, even if the move turns out
                        // to be out of range.
                        if ((this.SelectionService.GetSelectionType() & SelectionType.InstanceBlocks) !=
                            SelectionType.InstanceBlocks)
                        {
                            break;
                        }
                        e.Handled = true;

                        // The selected instance with the lowest index in its program sequence
                        // supplies the view location that seeds the InstanceMover. First() assumes
                        // the InstanceBlocks check above guarantees at least one selected filter
                        // instance.
                        FilterInstance firstInstance = this.SelectionService.GetSelectedFilterInstances()
                            .OrderBy(instance => instance.FindInstanceIndex())
                            .First();
                        IProgramViewElement firstElement = this.View.GetViewElement(
                            ModelElementHostProvider.ToElementHost(firstInstance, this.View.MacrofilterInstance));
                        // Keys.Up is 38 and Keys.Down is 40, so for Down the mask gives 40 & 38 =
                        // 32, not 38. The test therefore tells the two keys apart even though
                        // their bits overlap. The Alt modifier bits lie far above these values and
                        // do not interfere.
                        bool moveUp = (e.KeyData & Keys.Up) == Keys.Up;

                        var mover = new InstanceMover(this.SelectionService.GetSelectedFilterInstances(), firstElement.Location, this.ViewController, false);
                        // Starts from the first initial slot of the moved group when going up and
                        // from the last when going down. The target index is then computed
                        // relative to the mover's full slot list. Example: with the last initial
                        // slot at index 4 and two selected elements, moving down targets index 6.
                        // Moving up from a first initial slot at index 4 targets index 3.
                        mover.CurrentSlot = moveUp ? mover.InitialSlots.First() : mover.InitialSlots.Last();

                        int targetSlotIndex = mover.Slots.ToList().IndexOf(mover.CurrentSlot);
                        if (moveUp)
                        {
                            targetSlotIndex--;
                        }
                        else
                        {
                            targetSlotIndex += this.SelectionService.Size;
                        }

                        // A target outside the mover's slot list means the group is already at the
                        // top or bottom, so nothing moves.
                        if (targetSlotIndex < 0 || targetSlotIndex >= mover.Slots.Count())
                        {
                            break;
                        }

                        mover.CurrentSlot = mover.Slots.ElementAt(targetSlotIndex);
                        // Finish(false) commits the move at the chosen slot, and the canvas then
                        // scrolls to keep the moved selection visible.
                        mover.Finish(false);
                        this.View.Canvas.ScrollToSelection(true);
                        break;
                    }

                //Edits the comment of the selected filter
                case (Keys.Control | Keys.M):
                    {
                        // Needs exactly one selected filter instance, and it must not itself be a
                        // comment block. Comment blocks are edited through Enter instead.
                        if (this.SelectionService.GetSelectedFilterInstances().Count() != 1 ||
                            this.SelectionService.GetSelectedFilterInstances().First().FilterType.FilterKind == FilterKind.CommentBlock)
                        {
                            break;
                        }

                        this.View.EditComment(this.SelectionService.GetSelectedFilterInstances().First());
                        e.Handled = true;
                        break;
                    }

                //Toggles enabled/disabled
                case (Keys.Control | Keys.L):
                    {
                        if ((this.SelectionService.GetSelectionType() & SelectionType.InstanceBlocks) ==
                            SelectionType.InstanceBlocks)
                        {
                            // The second argument is true when at least one selected instance is
                            // manually disabled. A mixed selection therefore gets the same
                            // argument as a fully disabled one.
                            this.ProgramModifier.ChangeFiltersEnabled(
                                this.SelectionService.GetSelectedFilterInstances(),
                                this.SelectionService.GetSelectedFilterInstances().Where(fi => fi.IsManuallyDisabled).Any());
                            e.Handled = true;
                        }
                        break;
                    }

                //Extracts to new macrofilter
                case (Keys.Control | Keys.E):
                    {
                        if ((this.SelectionService.GetSelectionType() & SelectionType.InstanceBlocks) ==
                            SelectionType.InstanceBlocks
                            &&
                            this.SelectionService.GetSelectedFilterInstances().All(f => f.IsValid))
                        {
                            // Extracts the selected instances from the view's current macrofilter
                            // variant and instance into a new macrofilter of Step structure. Like
                            // copy and cut, this requires instance blocks and valid instances.
                            this.ProgramModifier.ExtractStraightMacrofilter(
                                this.View.MacrofilterVariant,
                                this.View.MacrofilterInstance,
                                this.SelectionService.GetSelectedFilterInstances().ToList(),
                                MacroStructure.Step,
                                false);
                            e.Handled = true;
                        }
                        break;
                    }

                //Opens Filter Browser
                case (Keys.Control | Keys.Space):
                case (Keys.Control | Keys.T):
                    {
                        // Both shortcuts start quick filter insertion through the controller and
                        // are always consumed.
                        this.ViewController.BeginQuickFilterInsertion();
                        e.Handled = true;
                        break;
                    }

                //Opens macrofilter properties
                case (Keys.F2):
                    {
                        // The checks short-circuit in order: exactly one element, instance blocks,
                        // all valid, and finally a Macrofilter type test. The pattern variable
                        // macro is therefore assigned whenever execution gets past this break.
                        if (this.SelectionService.Size != 1 ||
                            (this.SelectionService.GetSelectionType() & SelectionType.InstanceBlocks) !=
                            SelectionType.InstanceBlocks ||
                            !this.SelectionService.GetSelectedFilterInstances().All(f => f.IsValid)
                            || !(this.SelectionService.GetSelectedFilterInstances().First().FilterType is Macrofilter macro))
                        {
                            break;
                        }

                        this.ProgramModifier.EditMacrofilterProperties(macro);
                        e.Handled = true;
                        break;
                    }

                //Toggles a breakpoint
                case (Keys.F9):
                    {
                        // Chooses where the breakpoint goes. With no selected slot and exactly one
                        // selected element, the element must be a filter instance or the
                        // macrofilter outputs, and the marker is placed before that step's
                        // execution. In every other case the marker comes from the selected slot.
                        // An empty slot gives an empty marker, which skips the toggle.
                        BreakpointMarker marker;

                        if (this.SelectedSlot.IsEmpty && this.SelectionService.Size == 1)
                        {
                            ModelElementHost element = this.SelectionService.SelectedElements.First();
                            ProgramElementType elementType = element.Type;
                            if (!(elementType == ProgramElementType.FilterInstance || elementType == ProgramElementType.MacrofilterOutputs))
                            {
                                marker = BreakpointMarker.Empty;
                                break;
                            }
                            marker = BreakpointMarker.FromElement(element, ExecutionBreakPointLocation.BeforeStepExecution);
                        }
                        else
                        {
                            marker = BreakpointMarker.FromInsertionSlot(this.SelectedSlot);
                        }

                        if (marker.IsEmpty)
                        {
                            break;
                        }

                        // The selected slot is saved and assigned back after toggling. If toggling
                        // raises ContentChanged, whose handler empties SelectedSlot, keyboard
                        // navigation can continue from the same gap.
                        FilterInsertionSlot tempSlot = this.SelectedSlot;
                        this.ProgramModifier.ToggleBreakpoint(marker);
                        e.Handled = true;
                        this.SelectedSlot = tempSlot;
                        break;
                    }

                // Quickly edits a certain item such as filter, port, connector or program-level parameter
                case (Keys.Enter):
                    {
                        // Port editing applies when the selection is two elements that include a
                        // block connector, or is exactly the external connectors. Otherwise Enter
                        // falls to the single-block branch below.
                        if (((this.SelectionService.Size == 2 && (this.SelectionService.GetSelectionType() & SelectionType.BlockConnector) == SelectionType.BlockConnector)
                              || this.SelectionService.GetSelectionType() == SelectionType.ExternalConnectors))
                        {
                            // Picks the first selected element that is a port. The element type
                            // then decides which editor ModelElementHost exposes and
                            // ProgramModifier opens.
                            ModelElementHost element = this.SelectionService.SelectedElements.Where(candidate => candidate.IsPort).FirstOrDefault();
                            ProgramElementType elementType = element.Type;
                            switch (elementType)
                            {
                                case ProgramElementType.FilterInstanceInput:
                                    {
                                        // Virtual inputs and inputs without a type are skipped,
                                        // and so are input types that match none of the three
                                        // cases below. In all those cases the key stays unhandled.
                                        if (!element.FilterInstanceInput.IsVirtual)
                                        {
                                            var inputType = element.FilterInstanceInput.InputType;
                                            if (inputType != null)
                                            {
                                                switch (inputType)
                                                {
                                                    case MacrofilterInput mcrInput:
                                                        {
                                                            this.ProgramModifier.EditMacrofilterInput(mcrInput);
                                                            e.Handled = true;
                                                            break;
                                                        }
                                                    case ExpressionInput exprInput:
                                                        {
                                                            this.ProgramModifier.EditExpressionInput(exprInput);
                                                            e.Handled = true;
                                                            break;
                                                        }
                                                    case GlobalParameterWriteInput gParIput:
                                                        {
                                                            this.ProgramModifier.EditGlobalParameter(gParIput.Parameter);
                                                            e.Handled = true;
                                                            break;
                                                        }
                                                }
                                            }
                                        }
                                        break;
                                    }

                                case ProgramElementType.FilterInstanceOutput:
                                    {
                                        // Mirrors the input branch. For expression outputs the
                                        // port itself is passed to the editor, not its output
                                        // type.
                                        if (!element.FilterInstanceOutput.IsVirtual)
                                        {
                                            var outputType = element.FilterInstanceOutput.OutputType;
                                            if (outputType != null)
                                            {
                                                switch (outputType)
                                                {
                                                    case MacrofilterOutput mcrOutput:
                                                        {
                                                            this.ProgramModifier.EditMacrofilterOutput(mcrOutput);
                                                            e.Handled = true;
                                                            break;
                                                        }
                                                    case ExpressionOutput exprOutput:
                                                        {
                                                            this.ProgramModifier.EditExpressionOutput(element.FilterInstanceOutput);
                                                            e.Handled = true;
                                                            break;
                                                        }
                                                    case GlobalParameterReadOutput gParOutput:
                                                        {
                                                            this.ProgramModifier.EditGlobalParameter(gParOutput.Parameter);
                                                            e.Handled = true;
                                                            break;
                                                        }
                                                }
                                            }
                                        }
                                        break;
                                    }

                                // Global parameters and link parameter ports are edited directly.
                                // No virtual or type checks are made here.
                                case ProgramElementType.GlobalParameter:
                                    {
                                        this.ProgramModifier.EditGlobalParameter(element.GlobalParameter as GlobalParameterPort);
                                        e.Handled = true;
                                        break;
                                    }

                                case ProgramElementType.LinkParameterPort:
                                    {
                                        this.ProgramModifier.EditLink(element.LinkParameterPort);
                                        e.Handled = true;
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            // Otherwise Enter acts only on a single filter instance. An expression
                            // filter opens its first output for editing, or activates its hot
                            // action when it has no outputs. A comment block opens its comment
                            // editor.
                            if (this.SelectionService.Size == 1 &&
                                this.SelectionService.GetSelectionType() == SelectionType.InstanceBlocks)
                            {
                                FilterInstance block = this.SelectionService.GetSelectedFilterInstances().First();
                                if (block.FilterType.FilterKind == FilterKind.ExpressionsFilter)
                                {
                                    if (block.Outputs.Any())
                                    {
                                        this.ProgramModifier.EditExpressionOutput(block.Outputs.First());
                                    }
                                    else if (View.GetViewElement(this.SelectionService.SelectedElements.First()) is IHotActionElement actionElement)
                                    {
                                        actionElement.Activate(null, this.ViewController, HotElementActivationMethod.Programatic);
                                    }
                                }
                                else if (block.FilterType.FilterKind == FilterKind.CommentBlock)
                                {
                                    View.EditComment(block);
                                }
                            }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Removes the selected elements inside one change transaction. The finally block ends the
        /// transaction even when a removal throws. If the InstanceBlocks flag is set, only the
        /// filter instances are removed, and other selected kinds are ignored. A selection of only
        /// connections removes those connections. Any other selection is handled element by
        /// element.
        /// </summary>
        private void RemoveSelection()
        {
            // Wrap removing operation in a distinct transaction.
            this.View.MacrofilterVariant.ChangeService.BeginTransaction();
            try
            {

                if ((this.SelectionService.GetSelectionType() & SelectionType.InstanceBlocks) == SelectionType.InstanceBlocks)
                {
                    this.ProgramModifier.RemoveFilterInstances(
                        this.SelectionService.SelectedElements
                        .Where(element => element.Type == ProgramElementType.FilterInstance)
                        .Select(element => element.FilterInstance)
                        .ToList());
                }
                else if (this.SelectionService.GetSelectionType() == SelectionType.Connections)
                {
                    this.ProgramModifier.RemoveConnections(this.SelectionService.GetSelectedConnections().ToList());
                }
                else
                {
                    // The selection is materialized into a list first, so the loop walks a fixed
                    // list while ProgramModifier edits the program.
                    var elements = this.SelectionService.SelectedElements.ToList();

                    foreach (ModelElementHost element in elements)
                    {
                        switch (element.Type)
                        {
                            // Comment blocks are removed through the same filter-instance call as
                            // ordinary filters.
                            case ProgramElementType.CommentBlock:
                            case ProgramElementType.FilterInstance:
                                {
                                    this.ProgramModifier.RemoveFilterInstance(element.FilterInstance);
                                    break;
                                }

                            case ProgramElementType.ConnectionLine:
                            case ProgramElementType.ConnectionArrow:
                            case ProgramElementType.ConnectionLabel:
                                {
                                    this.ProgramModifier.RemoveConnection(element.Connection);
                                    break;
                                }

                            // A parameter portal is not deleted. Its connection is unhidden so it
                            // is drawn as an ordinary line again.
                            case ProgramElementType.ParameterPortal:
                                {
                                    this.ProgramModifier.UnhideConnection(element.Connection);
                                    break;
                                }

                            case ProgramElementType.GlobalParameter:
                                {
                                    // Removes connections of the global parameter within the current macrofilter.
                                    ProgramModifier.RemoveConnections(
                                        ((GlobalParameterPort)element.GlobalParameter).Connections.Where(c =>
                                            c.DestinationPort.ParentMacro == View.ViewSource.Macrofilter
                                            && (!PortHelpers.IsParentVariantApplicable(c.DestinationPort) ||
                                            c.DestinationPort.ParentMacroVariant == View.MacrofilterVariant)
                                        )
                                    );
                                    break;
                                }
                            case ProgramElementType.ExternalInputs:
                                {
                                    // Removes all connections of the link tag.
                                    ProgramModifier.RemoveConnections(
                                        element.ExternalInputs.Where(ei => ei.IsConnected).Select(ei => ei.Connection)
                                    );
                                    break;
                                }
                            case ProgramElementType.DataConnectionSource:
                                {
                                    ProgramModifier.RemoveDataSource(element.DataSource);
                                    break;
                                }
                            case ProgramElementType.LinkParameterPort:
                                {
                                    ProgramModifier.RemoveConnections(element.LinkParameterPort.Connections);
                                    break;
                                }
                        }
                    }
                }
            }
            finally
            {
                this.View.MacrofilterVariant.ChangeService.EndTransaction();
            }
        }

        void IViewInputInterpreter.KeyUp(KeyEventArgs e) { }

        /// <summary>
        /// Builds the same context menu the view would show for the element under the pointer and
        /// the hovered slot. It clicks the item whose font is the default-menu font, which marks it
        /// as the default action. It returns true only when such an item existed and was clicked.
        /// The item list is held in a SafeList inside a using block.
        /// </summary>
        public bool MouseDoubleClick(MouseEventArgs e)
        {
            var element = this.View.GetElementAtLocation(e.Location);
            using (var items = new SafeList<ToolStripItem>(
                    this.ViewController.ContextMenuBuilder.Build(
                        this.View.MacrofilterInstance,
                        this.View.MacrofilterVariant,
                        element,
                        this.CurrentSlot)))
            {
                var defaultMenu =
                    items.Where(item => item.Font == EditorFonts.DefaultMenu).FirstOrDefault() as ToolStripMenuItem;
                if (defaultMenu != null)
                {
                    defaultMenu.PerformClick();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// For a block, a point counts as inside when it hits one of the block's hot elements, or
        /// when it falls in the active rectangle with its top row removed. Example: an ActiveRect
        /// at Y=100 with height 40 becomes Y=101 with height 39, which covers rows 101 to 139.
        /// Every non-block element counts as always containing the point.
        /// </summary>
        private bool ElementContainLocation(IProgramViewElement element, Point location)
        {
            if (element is Block block)
            {
                if (block.HotElements.Where(e => e.ContainsPoint(location)).Any())
                {
                    return true;
                }

                var toolTipArea = block.ActiveRect;
                toolTipArea.Y += 1;
                toolTipArea.Height -= 1;
                return toolTipArea.Contains(location);
            }

            return true;
        }

        /// <summary>
        /// Computes the band around a slot's gap that reacts to the mouse: 5 rescaled pixels each
        /// way, clamped to the slot's own Top and Bottom. Example: with a gap at 200, Top 190 and
        /// Bottom 230, the band is 195 to 205. An index outside the list, such as -1 from IndexOf,
        /// makes ElementAtOrDefault return the default slot, and the band collapses to 0,0.
        /// </summary>
        private void GetSlotActiveBounds(int slotIndex, out int top, out int bottom)
        {
            int activeAreaSize = TallaRo.Controls.HighDPIHelper.Rescale(5);
            FilterInsertionSlot slot = this.slots.ElementAtOrDefault(slotIndex);
            if (slot.IsEmpty)
            {
                top = 0;
                bottom = 0;
            }
            else
            {
                top = Math.Max(slot.GapPosition - activeAreaSize, slot.Top);
                bottom = Math.Min(slot.GapPosition + activeAreaSize, slot.Bottom);
            }
        }

        /// <summary>
        /// The checks run in order. An empty slot never counts. A hit on the inserter icon always
        /// counts, even though the icon sits at the left edge. A point outside the slot's area
        /// never counts. In an empty section the whole slot area counts, so an empty workspace
        /// still offers insertion. Otherwise the point must fall within the gap band, bounds
        /// included.
        /// </summary>
        private bool IsNearSlot(FilterInsertionSlot slot, Point location)
        {
            if (slot.IsEmpty)
                return false;

            if (this.IsSlotInserterContainPoint(slot, location))
                return true;

            if (!slot.ContainsPoint(location))
                return false;

            // Workspace is empty or section is empty.
            if (!slot.Section.Instances.Any()) return true;

            int index = this.slots.IndexOf(slot);
            this.GetSlotActiveBounds(index, out int top, out int bottom);
            return top <= location.Y && !(location.Y > bottom);
        }

        /// <summary>
        /// A press while the open-hand cursor is shown switches it to the closed hand, and MouseUp
        /// switches it back. The hovered slot becomes the selected slot, so a press away from any
        /// slot clears the slot selection. Selecting a real slot clears the element selection, so a
        /// slot and elements are never selected together by the mouse. The method always returns
        /// false.
        /// </summary>
        public bool MouseDown(MouseEventArgs e)
        {
            if (this.CurrentCursor == TallaRo.Studio.Cursors.OpenedHand)
            {
                this.CurrentCursor = TallaRo.Studio.Cursors.ClosedHand;
            }

            SelectedSlot = CurrentSlot;

            if (!SelectedSlot.IsEmpty)
            {
                this.SelectionService.Clear();
            }

            return false;
        }

        /// <summary>
        /// Flattens tooltip providers depth-first, yielding each provider before the providers it
        /// hosts. Example: a host H holding A and B, where A hosts C, yields H, A, C, B. Nesting is
        /// followed by recursion with no depth limit.
        /// </summary>
        private IEnumerable<IToolTipProvider> GetToolTipProviders(IEnumerable<IToolTipProvider> providers)
        {
            foreach (var provider in providers)
            {
                yield return provider;
                if (provider is IToolTipProviderHost host)
                {
                    foreach (var child in this.GetToolTipProviders(host.ToolTipProviders))
                    {
                        yield return child;
                    }
                }
            }
        }

        /// <summary>
        /// The icon hit area is a square of the icon width at the canvas's left edge, centred on
        /// the gap. Example: with width 12 and a gap at 200, x must be 1 to 12 and y must be 195 to
        /// 205. X = 0 and the outer rows are excluded by the strict comparisons.
        /// </summary>
        private bool IsSlotInserterContainPoint(FilterInsertionSlot slot, Point point)
        {
            int iconSize = this.GetInserterIconWidth();
            return !slot.IsEmpty
                && (point.X > 0 && point.X <= iconSize
                && point.Y > slot.GapPosition - iconSize / 2
                && point.Y < slot.GapPosition + iconSize / 2);
        }

        /// <summary>
        /// Runs only when no mouse button is pressed, so drags are left to other interpreters. A
        /// slot is tracked only when no element lies under the pointer. The method then updates hot
        /// elements, picks the cursor, and chooses a tooltip provider. It always returns true.
        /// </summary>
        public bool MouseMove(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.None)
            {
                return false;
            }

            var elementAtPoint = this.View.GetElementAtLocation(e.Location);
            if (elementAtPoint.IsEmpty)
            {
                this.CurrentSlot = this.slots.Where(slot => this.IsNearSlot(slot, e.Location)).FirstOrDefault();
            }
            else
            {
                this.CurrentSlot = FilterInsertionSlot.Empty;
            }

            // Evaluated after CurrentSlot is updated, so the icon test uses the slot just found.
            // An empty slot always yields false.
            this.IsInserterHovered = IsSlotInserterContainPoint(this.CurrentSlot, e.Location);

            // Forward mouse move event onto other actions (including hot elements)
            var elements = this.View.GetHotElements(true).OrderBy(he => he.ZIndex).Reverse().ToList();
            var tipElement = false;
            var isRedrawRequired = false;
            IHotElement element = null;
            foreach (var hotElement in elements)
            {
                var isHot = hotElement.IsHot;
                // Only the first element in that order that contains the point becomes hot. The
                // flag then forces every later element to not-hot, so overlapping elements never
                // show hover together. The hot element is also activated with the Hover method.
                hotElement.IsHot = tipElement == false && hotElement.ContainsPoint(e.Location);
                if (hotElement.IsHot)
                {
                    element = hotElement;
                    tipElement = true;
                    this.ViewController.ActivateHotElement(hotElement, e.Location, HotElementActivationMethod.Hover);
                }
                // Any element whose hot state flipped triggers one full view invalidation after
                // the loop, rather than one per element.
                if (hotElement.IsHot != isHot)
                {
                    isRedrawRequired = true;
                }
            }

            // Invalidate view if hot state of actions has changed
            if (isRedrawRequired)
            {
                this.View.Invalidate();
            }

            // Cursor priority: the hand over the inserter icon, then the hot element's own cursor,
            // then the default arrow.
            if (this.IsInserterHovered)
            {
                CurrentCursor = TallaRo.Studio.Cursors.Hand;
            }
            else if (element != null)
            {
                CurrentCursor = element.Cursor;
            }
            else
            {
                CurrentCursor = Cursors.Default;
            }

            IToolTipProvider tipProvider;
            // No tooltips while quick filter insertion is active. Over the inserter icon this
            // object supplies the tip set by OnIsInserterHoveredChanged.
            if (this.View.IsQuickFilterInsertionActive)
            {
                tipProvider = null;
            }
            else if (this.IsInserterHovered)
            {
                tipProvider = this;
            }
            else
            {
                tipProvider = null;
                // Visits the view elements in the visible frame and stops at the first one that
                // yields a provider with a tip at the pointer. A host offers only its directly
                // listed providers, and the last of them with a tip wins. If none has one, the
                // search moves on to the next element.
                foreach (var viewElement in this.View.VisitElements<IProgramViewElement>(this.View.Canvas.Frame))
                {
                    switch (viewElement)
                    {
                        case null:
                            break;
                        case IToolTipProviderHost host:
                            tipProvider = host.ToolTipProviders.Where(p => p.HasTip(e.Location)).LastOrDefault();
                            break;
                        case IToolTipProvider provider:
                            if (provider.HasTip(e.Location))
                            {
                                tipProvider = provider;
                            }

                            break;
                    }

                    if (tipProvider != null)
                    {
                        break;
                    }
                }

            }

            // The chosen provider, or null when nothing qualifies, is passed to the canvas on
            // every move, with a delay.
            this.ViewController.ProgramCanvas.SetToolTipElement(tipProvider, e.Location, true);
            return true;
        }

        /// <summary>
        /// Turning off the hover before emptying the slot lets the tip clear while the old slot is
        /// still known.
        /// </summary>
        private void ResetInsertionSlot()
        {
            this.IsInserterHovered = false;
            this.CurrentSlot = FilterInsertionSlot.Empty;
        }

        /// <summary>
        /// A lazy iterator: the insertion items come from the context menu builder for the hovered
        /// slot. A separator and a paste item follow only if the clipboard can be pasted at the
        /// moment the menu enumerates the items.
        /// </summary>
        private IEnumerable<ToolStripItem> GetInsertionMenuItems()
        {
            foreach (var item in this.ViewController.ContextMenuBuilder.GetInsertionItems(this.CurrentSlot, this.View.MacrofilterInstance))
            {
                yield return item;
            }
            if (CopyHelper.CanPaste())
            {
                yield return new ToolStripSeparator();
                yield return this.ViewController.ContextMenuBuilder.Paste(CurrentSlot, View.MacrofilterInstance);
            }
        }

        /// <summary>
        /// Releasing the button over the inserter icon opens the insertion menu at the left edge,
        /// level with the gap. IsInsertionInitialized is set before the menu appears, so
        /// MouseLeave, which fires as the popup takes the pointer, does not clear the slot the menu
        /// items use. The closed-hand cursor set in MouseDown returns to the open hand. The method
        /// always returns false.
        /// </summary>
        public bool MouseUp(MouseEventArgs e)
        {
            if (!this.CurrentSlot.IsEmpty && this.IsInserterHovered)
            {
                this.IsInsertionInitialized = true;
                var strip = this.ViewController.ShowToolStrip(
                    GetInsertionMenuItems(),
                    new Point(0, this.CurrentSlot.GapPosition),
                    false);
                strip.Closed += Strip_Closed;
            }

            if (this.CurrentCursor == TallaRo.Studio.Cursors.ClosedHand)
            {
                this.CurrentCursor = TallaRo.Studio.Cursors.OpenedHand;
            }

            return false;
        }

        /// <summary>
        /// Clears the flag and detaches itself, so each menu opening gets exactly one handler. If
        /// the menu closed without an item being clicked, for example by Escape or a click
        /// elsewhere, the hovered slot and inserter state are reset. After an item click they are
        /// left as they are.
        /// </summary>
        private void Strip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            this.IsInsertionInitialized = false;
            (sender as WelreVio.Controls.ContextMenuStrip).Closed -= Strip_Closed;
            if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
                this.ResetInsertionSlot();
        }

        /// <summary>
        /// Clears the hover when the pointer leaves, except while the insertion menu opened by
        /// MouseUp is showing.
        /// </summary>
        public void MouseLeave()
        {
            if (!this.IsInsertionInitialized)
            {
                this.CurrentSlot = FilterInsertionSlot.Empty;
                this.IsInserterHovered = false;
            }
        }

        bool IViewInputInterpreter.MouseWheel(MouseEventArgs e) { return false; }

        /// <summary>
        /// The hovered icon and line use the full selection colour. When not hovered, the colour is
        /// blended toward white and then toward the system workspace colour, giving a dimmer
        /// variant.
        /// </summary>
        private Color GetInserterColor()
        {
            var color = EditorColors.BlockSelection;

            if (!this.IsInserterHovered)
            {
                color = RGBColor.Blend((RGBColor.Blend(color, Color.White, 0.5f)), SystemColors.AppWorkspace, 0.5f);
            }

            return color;
        }

        public void PaintBackground(PaintEventArgs e)
        {
            // Highlight the insertion slot under the cursor.
            if (!this.CurrentSlot.IsEmpty)
            {
                var size = GetInserterIconWidth();
                using (Pen pen = new Pen(GetInserterColor()))
                {
                    e.Graphics.DrawLine(pen, size, this.CurrentSlot.GapPosition, this.View.Canvas.Frame.Width, this.CurrentSlot.GapPosition);
                }
            }

            // Draw the selected line.
            if (!this.SelectedSlot.IsEmpty)
            {
                using (Pen pen = new Pen(EditorColors.BlockSelection, 3))
                {
                    e.Graphics.DrawLine(pen, 0, this.SelectedSlot.GapPosition, this.View.Canvas.Frame.Width, this.SelectedSlot.GapPosition);
                }
                using (Pen pen = new Pen(Color.FromArgb(128, EditorColors.Workspace)))
                {
                    e.Graphics.DrawLine(pen, 0, this.SelectedSlot.GapPosition - 2, this.View.Canvas.Frame.Width, this.SelectedSlot.GapPosition - 2);
                    e.Graphics.DrawLine(pen, 0, this.SelectedSlot.GapPosition + 2, this.View.Canvas.Frame.Width, this.SelectedSlot.GapPosition + 2);
                }
            }
        }

        public void PaintForeground(PaintEventArgs e)
        {
            // The inserter is drawn only when the canvas has no current session. The outer
            // condition also accepts a selected slot, but the icon itself appears only for the
            // hovered slot.
            if (this.ProgramCanvas.CurrentSession == null)
            {
                // Draw input inserter.
                if (!this.CurrentSlot.IsEmpty || !this.SelectedSlot.IsEmpty)
                {
                    // The graphics container confines the HighQuality smoothing mode to this
                    // drawing. EndContainer in the finally block restores the previous state even
                    // if drawing throws.
                    var state = e.Graphics.BeginContainer();
                    try
                    {
                        int size = GetInserterIconWidth();
                        Color colors = GetInserterColor();


                        // Draw inserter icon.
                        if (!this.CurrentSlot.IsEmpty)
                        {
                            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

                            using (var colorBrush = new SolidBrush(colors))
                            {
                                // A filled circle of the icon width, left-aligned at x = 0 and
                                // centred on the gap.
                                e.Graphics.FillEllipse(colorBrush, new Rectangle(new Point(0, this.CurrentSlot.GapPosition - size / 2), new Size(size, size)));
                            }

                            // The white plus sign is inset by a quarter of the icon width.
                            // Example: with width 12, bodyLength is 3. The vertical stroke runs at
                            // x = 6 from gap-3 to gap+3, and the horizontal stroke runs at the gap
                            // from x = 3 to x = 9.
                            int bodyLength = size / 4;
                            e.Graphics.DrawLine(Pens.White, size / 2, CurrentSlot.GapPosition - size / 2 + bodyLength, size / 2, CurrentSlot.GapPosition + size / 2 - bodyLength);
                            e.Graphics.DrawLine(Pens.White, bodyLength, CurrentSlot.GapPosition, size - bodyLength, CurrentSlot.GapPosition);
                        }
                    }
                    finally
                    {
                        e.Graphics.EndContainer(state);
                    }
                }
            }
        }

        void IViewInputInterpreter.Finish(bool cancel)
        {
            
        }

        ////////////////////////////////////////////////////////////////////////////////////////
        /// IDragDropHandler Implementation ///

        bool IDragDropHandler.DragOver(DragEventArgs drgevent)
        {
            // Checks the dragged data against three kinds in order: a global parameter port, a
            // queue port, then a user type. For the first kind present, it highlights the element
            // under the pointer, builds a tooltip, and sets the Link effect only when the target
            // accepts the data. The return value says whether one of these kinds was recognised,
            // even when the target refuses it.
            bool dragProcessed = false;

            // DragEventArgs carries screen coordinates. They are converted to control coordinates
            // and then shifted by the canvas frame origin into the view's coordinate space.
            // Example: control point (50, 40) with the frame at (0, 300) gives (50, 340).
            Point position = this.ProgramCanvas.GetControl().PointToClient(new Point(drgevent.X, drgevent.Y));
            position.X += this.ProgramCanvas.Frame.X;
            position.Y += this.ProgramCanvas.Frame.Y;

            // The effect starts as None each time, so any branch that does not explicitly accept
            // leaves the drop refused.
            drgevent.Effect = DragDropEffects.None;
            ToolTipDocument toolTip = null;
            ModelElementHost element = ModelElementHost.Empty;
            if (drgevent.Data.GetDataPresent(typeof(GlobalParameterPort)))
            {
                element = this.View.GetElementAtLocation(position);
                // Each branch clears the old highlight and applies the new one inside a single
                // highlight-service transaction.
                using (this.HighlightService.BeginTransaction())
                {
                    this.HighlightService.Clear();
                    if (element.Type == ProgramElementType.FilterInstance)
                    {
                        if (element.FilterInstance.FilterType is GlobalParameterAccessRepoItem fIType)
                        {
                            if (drgevent.Data.GetData(typeof(GlobalParameterPort)) is GlobalParameterPort portType)
                            {
                                // A global parameter that cannot be added shows a forbidden tip
                                // with the returned reason and an invalid highlight, and the
                                // effect stays None. Otherwise write blocks offer "Add Input" and
                                // read blocks offer "Add Output".
                                if (!fIType.CanAddGlobalParameter(portType, out string errorMsg))
                                {
                                    toolTip = new ToolTipDocument()
                                        .AddImage("forbidden_16px").AddText(" ").AddText(errorMsg);
                                    this.HighlightService.Highlight(element, HighlightType.Invalid);
                                }
                                else if (fIType.IsWriteBlock)
                                {
                                    toolTip = new ToolTipDocument().AddImage("add_16px").AddText(" ")
                                        .AddText(Translator.Tr("Add Input"));
                                    this.HighlightService.Highlight(element, HighlightType.IndicatorOnly);
                                    drgevent.Effect = DragDropEffects.Link;
                                }
                                else
                                {
                                    toolTip = new ToolTipDocument()
                                        .AddImage("add_16px").AddText(" ").AddText(Translator.Tr("Add Output"));
                                    this.HighlightService.Highlight(element, HighlightType.OutputIndicator);
                                    drgevent.Effect = DragDropEffects.Link;
                                }
                            }

                        }
                    }
                }
                dragProcessed = true;
            }
            else if (drgevent.Data.GetDataPresent(typeof(QueuePort)))
            {
                element = this.View.GetElementAtLocation(position);
                using (this.HighlightService.BeginTransaction())
                {
                    this.HighlightService.Clear();
                    if (element.Type == ProgramElementType.FilterInstance)
                    {
                        QueueAccessRepoItem fIType = element.FilterInstance.FilterType as QueueAccessRepoItem;
                        if (fIType != null)
                        {
                            if (drgevent.Data.GetData(typeof(QueuePort)) is QueuePort portType)
                            {
                                // Mirrors the global parameter case: a refused queue shows the
                                // reason, and an accepted one offers "Set Queue" with the Link
                                // effect.
                                if (!fIType.CanSetQueue(portType, out string errorMsg))
                                {
                                    this.HighlightService.Highlight(element, HighlightType.Invalid);
                                    toolTip = new ToolTipDocument()
                                            .AddImage("forbidden_16px").AddText(" ").AddText(errorMsg);
                                }
                                else
                                {
                                    this.HighlightService.Highlight(element, HighlightType.OutputIndicator);
                                    toolTip = new ToolTipDocument().AddText(Translator.Tr("Set Queue"));
                                    drgevent.Effect = DragDropEffects.Link;
                                }
                            }

                        }
                    }
                }
                dragProcessed = true;
            }
            else if (drgevent.Data.TryGetData(out UserType userType))
            {
                element = this.View.GetElementAtLocation(position);
                using (this.HighlightService.BeginTransaction())
                {
                    this.HighlightService.Clear();
                    if (element.Type == ProgramElementType.FilterInstance)
                    {
                        var _element = this.View.GetViewElement(element);
                        // A user type dropped on a block is accepted only for macrofilters,
                        // expression filters, global parameter access blocks and queue access
                        // blocks. Any other filter type leaves the effect at None with no tip.
                        switch (element.FilterInstance.FilterType)
                        {
                            case Macrofilter macrofilter:
                                toolTip = new ToolTipDocument().AddImage("add_16px").AddText(" ")
                                    .AddText(Translator.Tr("Create a new macrofilter port of type {0}", userType.Name));
                                this.HighlightService.Highlight(element, HighlightType.OutputIndicator);
                                drgevent.Effect = DragDropEffects.Link;
                                break;
                            case ExpressionRepoItem exprFilter:
                                toolTip = new ToolTipDocument().AddImage("add_16px").AddText(" ")
                                    .AddText(Translator.Tr("Create a new formula port of type {0}", userType.Name));
                                this.HighlightService.Highlight(element, HighlightType.OutputIndicator);
                                drgevent.Effect = DragDropEffects.Link;
                                break;
                            case GlobalParameterAccessRepoItem gParOperator:
                                toolTip = new ToolTipDocument().AddImage("add_16px").AddText(" ")
                                    .AddText(Translator.Tr("Create a new Global Parameter of type {0}", userType.Name));
                                this.HighlightService.Highlight(element, HighlightType.OutputIndicator);
                                drgevent.Effect = DragDropEffects.Link;
                                break;
                            case QueueAccessRepoItem qOperator:
                                toolTip = new ToolTipDocument().AddImage("add_16px").AddText(" ")
                                    .AddText(Translator.Tr("Create a new Queue of type {0}", userType.Name));
                                this.HighlightService.Highlight(element, HighlightType.OutputIndicator);
                                drgevent.Effect = DragDropEffects.Link;
                                break;
                        }
                    }
                    else if (element.Type == ProgramElementType.MacrofilterInputs)
                    {
                        toolTip = new ToolTipDocument().AddImage("add_16px").AddText(" ")
                            .AddText(Translator.Tr("Create a new macrofilter input of type {0}", userType.Name));
                        this.HighlightService.Highlight(element, HighlightType.OutputIndicator);
                        drgevent.Effect = DragDropEffects.Link;
                    }
                    else if (element.Type == ProgramElementType.MacrofilterOutputs)
                    {
                        toolTip = new ToolTipDocument().AddImage("add_16px").AddText(" ")
                            .AddText(Translator.Tr("Create a new macrofilter output of type {0}", userType.Name));
                        this.HighlightService.Highlight(element, HighlightType.OutputIndicator);
                        drgevent.Effect = DragDropEffects.Link;
                    }
                    else if (element.Type == ProgramElementType.AcquisitionRegister || element.Type == ProgramElementType.MacrofilterRegister)
                    {
                        toolTip = new ToolTipDocument().AddImage("add_16px").AddText(" ")
                            .AddText(Translator.Tr("Create a new macrofilter register of type {0}", userType.Name));
                        this.HighlightService.Highlight(element, HighlightType.OutputIndicator);
                        drgevent.Effect = DragDropEffects.Link;
                    }

                }
                dragProcessed = true;
            }

            // The tip is placed just below the hovered element's view bounds when one exists,
            // otherwise at the drag point. Without a tip, any earlier tip is cleared.
            if (toolTip != null)
            {
                Point tipLocation;
                if (this.View.GetViewElement(element) is IProgramViewElement hoveredElement)
                {
                    tipLocation = new Point(hoveredElement.Location.X, hoveredElement.Location.Y + hoveredElement.Size.Height);
                }
                else
                {
                    tipLocation = position;
                }
                this.SetCurrentTip(toolTip, tipLocation, false);
            }
            else
            {
                this.ClearCurrentTip();
            }
            return dragProcessed;
        }

        bool IDragDropHandler.DragEnter(DragEventArgs drgevent)
        {
            // Records only that a drag is over the control, which IsDropping reports. Returning
            // false leaves the event to other handlers.
            this.isDragOverControl = true;

            return false;
        }

        bool IDragDropHandler.DragLeave(EventArgs e)
        {
            // Leaving the control removes the drag highlight and tip that DragOver set up.
            this.HighlightService.Clear();
            this.ClearCurrentTip();
            this.isDragOverControl = false;

            return false;
        }

        bool IDragDropHandler.IsDropping { get { return this.isDragOverControl; } }

        async Task<bool> IDragDropHandler.DragDrop(DragEventArgs drgevent)
        {
            // Uses the same screen-to-view conversion as DragOver, so the drop hits the element
            // that was highlighted. The highlight is cleared up front, before any change is made.
            Point position = this.ProgramCanvas.GetControl().PointToClient(new Point(drgevent.X, drgevent.Y));
            position.X += this.ProgramCanvas.Frame.X;
            position.Y += this.ProgramCanvas.Frame.Y;
            this.HighlightService.Clear();
            try
            {
                // The whole drop runs inside one undo transaction of the view's macrofilter
                // variant. The outer finally ends it even after exceptions or awaited prompts. The
                // method always returns false.
                this.View.MacrofilterVariant.ChangeService.UndoEngine.BeginTransaction(null);
                if (drgevent.Data.GetDataPresent(typeof(GlobalParameterPort)))
                {

                    if (drgevent.Data.GetData(typeof(GlobalParameterPort)) is GlobalParameterPort gParPort)
                    {
                        try
                        {
                            var element = this.View.GetElementAtLocation(position);
                            if (element.Type == ProgramElementType.FilterInstance)
                            {
                                // Unlike DragOver, the drop also requires the block's parent
                                // module to be editable. Write blocks receive the port as an
                                // input, and read blocks receive it as an output.
                                if (element.FilterInstance.FilterType is GlobalParameterAccessRepoItem globalParam && this.ProgramModifier.IsEditable(element.FilterInstance.ParentModule))
                                {
                                    if (globalParam.IsWriteBlock)
                                    {
                                        globalParam.AddInput(gParPort);
                                    }
                                    else
                                    {
                                        globalParam.AddOutput(gParPort);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure is logged with the exception message and reported in a
                            // message box. It does not propagate out of the drop.
                            Log.Instance.WriteMessage(LogLevel.Info, Translator.Tr("Error during connecting Global Parameter.") + ex.Message);
                            ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Could not connect global parameter"), ex.Message,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    this.HighlightService.Clear();
                }
                else if (drgevent.Data.GetDataPresent(typeof(QueuePort)))
                {
                    if (drgevent.Data.GetData(typeof(QueuePort)) is QueuePort queuePort)
                    {
                        var element = this.View.GetElementAtLocation(position);
                        if (element.Type == ProgramElementType.FilterInstance)
                        {
                            if (element.FilterInstance.FilterType is QueueAccessRepoItem queueAccess)
                            {
                                try
                                {
                                    // The queue is set only when the parent module is editable.
                                    // Errors are logged and shown rather than rethrown.
                                    if (this.ProgramModifier.IsEditable(element.FilterInstance.ParentModule))
                                    {
                                        queueAccess.SetQueue(queuePort);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log.Instance.WriteMessage(LogLevel.Info,
                                        Translator.Tr("Error during creating filter instance.") + ex.Message);
                                    ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Could not add filter instance"), ex.Message,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }

                        }
                    }
                    this.HighlightService.Clear();
                }
                else if (drgevent.Data.TryGetData(out UserType userType))
                {
                    var hoveredElement = this.View.GetElementAtLocation(position);
                    if (hoveredElement.Type == ProgramElementType.FilterInstance)
                    {
                        try
                        {
                            if (this.ProgramModifier.IsEditable(hoveredElement.FilterInstance.ParentModule))
                            {
                                switch (hoveredElement.FilterInstance.FilterType)
                                {
                                    case Macrofilter macrofilter:
                                        // The user is asked through a popup at the drop point. The
                                        // await keeps the undo transaction opened above open until
                                        // the choice is made, and the finally block runs only
                                        // after the method resumes. True creates an input and
                                        // false creates an output, each given a default "in" or
                                        // "out" name and the dropped type.
                                        if (await this.ChooseInputOrOutput(position))
                                        {
                                            this.ProgramModifier.AddMacrofilterInput(macrofilter, ProgramModifier.GetDefaultPortName(macrofilter, "in"), new PinDataType(userType.Name));
                                        }
                                        else
                                        {
                                            this.ProgramModifier.AddMacrofilterOutput(macrofilter, ProgramModifier.GetDefaultPortName(macrofilter, "out"), new PinDataType(userType.Name));
                                        }
                                        break;
                                    // Expression filters get the same input-or-output choice.
                                    // Creating an output is itself awaited before the transaction
                                    // can close.
                                    case ExpressionRepoItem exprFilter:
                                        if (await this.ChooseInputOrOutput(position))
                                        {
                                            this.ProgramModifier.AddExpressionInput(hoveredElement.FilterInstance,
                                                ProgramModifier.GetDefaultPortName(hoveredElement.FilterInstance.FilterType, "in"),
                                                new PinDataType(userType.Name));
                                        }
                                        else
                                        {
                                            await this.ProgramModifier.AddExpressionOutput(hoveredElement.FilterInstance,
                                                ProgramModifier.GetDefaultPortName(hoveredElement.FilterInstance.FilterType, "out"),
                                                true,
                                                new PinDataType(userType.Name));
                                        }
                                        break;
                                    case GlobalParameterAccessRepoItem gParOperator:
                                        try
                                        {
                                            // Creating a global parameter and attaching it runs in
                                            // a change transaction plus an undo transaction on the
                                            // block's program. The finally block ends them in
                                            // reverse order. If creation returns null, nothing is
                                            // attached.
                                            hoveredElement.FilterInstance.ParentProgram.ChangeService.BeginTransaction();
                                            hoveredElement.FilterInstance.ParentProgram.ChangeService.UndoEngine.BeginTransaction(null);

                                            GlobalParameterPort createdParam =
                                                this.ProgramModifier.CreateNewGlobalParameter(null, new PinDataType(userType.Name));
                                            if (createdParam != null)
                                            {
                                                if (gParOperator.IsWriteBlock)
                                                {
                                                    gParOperator.AddInput(createdParam);
                                                }
                                                else
                                                {
                                                    gParOperator.AddOutput(createdParam);
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            hoveredElement.FilterInstance.ParentProgram.ChangeService.UndoEngine.EndTransaction();
                                            hoveredElement.FilterInstance.ParentProgram.ChangeService.EndTransaction();
                                        }
                                        break;
                                    case QueueAccessRepoItem qOperator:
                                        try
                                        {
                                            hoveredElement.FilterInstance.ParentProgram.ChangeService.BeginTransaction();
                                            hoveredElement.FilterInstance.ParentProgram.ChangeService.UndoEngine.BeginTransaction(null);

                                            // The queue is created in the module of the view's
                                            // macrofilter variant and then assigned to the block.
                                            // The nested transactions are ended in reverse order,
                                            // as in the global parameter case.
                                            QueuePort queue =
                                                this.ProgramModifier.CreateQueue(this.ProgramModifier.ProgramView.MacrofilterVariant.ParentModule, new PinDataType(userType.Name));
                                            if (queue != null)
                                            {
                                                qOperator.SetQueue(queue);
                                            }
                                        }
                                        finally
                                        {
                                            hoveredElement.FilterInstance.ParentProgram.ChangeService.UndoEngine.EndTransaction();
                                            hoveredElement.FilterInstance.ParentProgram.ChangeService.EndTransaction();
                                        }
                                        break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Port creation failures on blocks are logged at error level and shown
                            // as a warning. This differs from the informational logging used for
                            // the port-drop cases.
                            Log.Instance.WriteMessage(LogLevel.Error,
                                Translator.Tr("Error during creating port.") + ex.Message);
                            ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Could not create port"), ex.Message,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    else if (hoveredElement.Type == ProgramElementType.MacrofilterInputs)
                    {
                        // Dropping on the inputs, outputs or register areas adds a port of the
                        // dropped type directly, with no prompt and no editability check.
                        this.ProgramModifier.AddMacrofilterInput(hoveredElement.ParentMacrofilter,
                            ProgramModifier.GetDefaultPortName(hoveredElement.ParentMacrofilter, "in"), new PinDataType(userType.Name));
                    }
                    else if (hoveredElement.Type == ProgramElementType.MacrofilterOutputs)
                    {
                        this.ProgramModifier.AddMacrofilterOutput(hoveredElement.ParentMacrofilter,
                            ProgramModifier.GetDefaultPortName(hoveredElement.ParentMacrofilter, "out"), new PinDataType(userType.Name));
                    }
                    else if (hoveredElement.Type == ProgramElementType.MacrofilterRegister ||
                                hoveredElement.Type == ProgramElementType.AcquisitionRegister)
                    {
                        this.ProgramModifier.AddMacrofilterRegister(hoveredElement.ParentMacrofilter,
                            ProgramModifier.GetDefaultPortName(hoveredElement.ParentMacrofilter, "reg"),
                            userType.Name);
                    }
                }

                this.HighlightService.Clear();
            }
            finally
            {
                this.View.MacrofilterVariant.ChangeService.UndoEngine.EndTransaction();
            }
            return false;
        }

        // Lets the user choose whether an input (true) or an output (false) should be created.
        private async Task<bool> ChooseInputOrOutput(Point position)
        {
            // Each menu item carries its answer in Tag: true for input, false for output. The
            // callback given to Choose casts the chosen item's Tag back to bool.
            var items = new[]
            {
                new ToolStripMenuItem(Translator.Tr("Create Input"), Resources.ProgramEditor.port_in) { Tag = true },
                new ToolStripMenuItem(Translator.Tr("Create Output"), Resources.ProgramEditor.port_out) { Tag = false }
            };
            return await this.ProgramModifier.Choose(position, items, (item) => Task.FromResult<bool>((bool)item.Tag));
        }

        bool IDragDropHandler.QueryContinueDrag(QueryContinueDragEventArgs qcdevent) { return false; }

        bool IDragDropHandler.GiveFeedback(GiveFeedbackEventArgs gfbevent) { return false; }

        /// <summary>
        /// Reports the tip as non-static to the tooltip host.
        /// </summary>
        bool IToolTipProvider.IsToolTipStatic => false;

        /// <summary>
        /// The tip does not depend on location. It exists whenever SetCurrentTip stored a document
        /// and a non-empty location.
        /// </summary>
        bool IToolTipProvider.HasTip(Point location)
        {
            return this.currentTipDocument != null && !this.currentTipLocation.IsEmpty;
        }

        System.Drawing.Size IImageToolTipProvider.GetSize(Point location)
        {
            // An empty size is returned when no document is stored.
            if (this.currentTipDocument == null)
            {
                return Size.Empty;
            }

            // A screen-based Graphics is created only to measure the text and is disposed by the
            // using block. The tip is measured with the tooltip font, a maximum width of 600
            // rescaled pixels and no image spans.
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
            {

                return ToolTipRenderer.Measure(graphics, this.currentTipDocument, EditorFonts.ToolTip, TallaRo.Controls.HighDPIHelper.Rescale(600), true, new KeyValuePair<string, ToolTipRenderer.DrawImageSpan>[0]);
            }
        }

        void IImageToolTipProvider.Draw(Point location, DrawToolTipEventArgs args)
        {
            // Draws nothing when no document is stored.
            if (this.currentTipDocument != null)
            {
                ToolTipRenderer.DrawDocument(args, this.currentTipDocument);
            }
        }

        void IImageToolTipProvider.GetTip(Point location, out string imageAlternative, out Point tipLocation)
        {
            // The alternative text is the document's string form, or an empty string when there is
            // no document. The tip location is the one stored by SetCurrentTip.
            imageAlternative = this.currentTipDocument?.ToString() ?? string.Empty;
            tipLocation = this.currentTipLocation;
        }
    }
}

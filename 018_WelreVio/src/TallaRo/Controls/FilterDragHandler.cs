/*
 * Handles dragging a repository item, an item set or a grouped item set onto a program view and
 * turns the drop into a new filter instance. The constructor collects insertion slots from the
 * view once and shows arrow hint windows beside sections. Drag events from the canvas (through the
 * IDragDropHandler methods) and from the hint windows all update one current insertion slot, which
 * drives the white gap line and the drop effect. A drop or a non-cancelled Finish unsubscribes
 * from frame changes, disposes the hints and then adds the filter, directly or through a selection
 * dialog. A cancelled Finish or Dispose does only the cleanup.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TallaRo.Drawing;
using WelreVio;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Program;
using WelreVio.Repository;
using ZENLEVIO.Common;
using SelectionType = WelreVio.Controls.ProgramEditor.SelectionType;

namespace TallaRo.Controls
{
    /// <summary>
    /// The mouse, key and background-paint members of IViewInputInterpreter do nothing and return
    /// false, so only PaintForeground and Finish take part in input handling.
    /// </summary>
    internal class FilterDragHandler : IViewInputInterpreter, IDragDropHandler, IDisposable
    {
        /// <summary>
        /// Backing field for CurrentInsertionSlot; HideInsertionHints and Dispose never reset it,
        /// so it keeps the last slot found during the drag.
        /// </summary>
        private FilterInsertionSlot currentInsertionSlot;
        /// <summary>
        /// Filled only in the constructor and never refreshed, so hit testing uses the slot layout
        /// present when the drag began.
        /// </summary>
        private readonly List<FilterInsertionSlot> slots;
        /// <summary>
        /// One ArrowHint per section that currently has a hint window; HideInsertionHints disposes
        /// and clears these.
        /// </summary>
        private readonly List<ArrowHint> sectionHints;

        Cursor IViewInputInterpreter.DefaultCursor { get => Cursors.Default; }
        public event InvalidateEventHandler Changed;
        /// <summary>
        /// Handlers added here are discarded, so this interpreter never asks for a cursor change.
        /// </summary>
        event EventHandler<CursorChangeRequestEventArgs> IViewInputInterpreter.CursorChangeRequested {
            add { }
            remove { }
        }
        public event EventHandler Finished;

        /// <summary>
        /// Without cancel, OnFinished does the same cleanup as the cancel branch and then inserts
        /// the filter if a slot is chosen.
        /// </summary>
        void IViewInputInterpreter.Finish(bool cancel)
        {
            if (!cancel)
            {
                this.OnFinished();
            }
            else
            {
                this.View.Canvas.FrameChanged -= Canvas_FrameChanged;
                this.HideInsertionHints();
            }
        }
        void IViewInputInterpreter.KeyDown(KeyEventArgs e)
        {
        }
        void IViewInputInterpreter.KeyUp(KeyEventArgs e)
        {
        }
        bool IViewInputInterpreter.MouseDoubleClick(MouseEventArgs e)
        {
            return false;
        }
        bool IViewInputInterpreter.MouseDown(MouseEventArgs e)
        {
            return false;
        }
        bool IViewInputInterpreter.MouseMove(MouseEventArgs e)
        {
            return false;
        }
        bool IViewInputInterpreter.MouseUp(MouseEventArgs e)
        {
            return false;
        }
        bool IViewInputInterpreter.MouseWheel(MouseEventArgs e)
        {
            return false;
        }
        void IViewInputInterpreter.MouseLeave()
        {
        }

        void IViewInputInterpreter.PaintForeground(PaintEventArgs e)
        {
            // The line is drawn across the clip width at GapPosition, which is used directly as
            // the y coordinate.
            if (!this.CurrentInsertionSlot.IsEmpty)
            {
                int num = this.CurrentInsertionSlot.GapPosition;
                e.Graphics.DrawLine(Pens.White, 0, num, e.ClipRectangle.Width, num);
            }
        }

        void IViewInputInterpreter.PaintBackground(PaintEventArgs e)
        {
        }

        public FilterProviderHost FilterProviderHost { get; }
        public IProgramView View { get => ViewController.View; }
        public IViewController ViewController { get; }
        public ProgramModifier ProgramModifier { get => ViewController.ProgramModifier; }
        public IProgramSelectionService SelectionService { get; }

        public FilterInsertionSlot CurrentInsertionSlot
        {
            get
            {
                return this.currentInsertionSlot;
            }
            set
            {
                // Repeated drag-over events that land on the same slot do not raise Changed, which
                // avoids a repaint on every mouse move.
                if (!this.currentInsertionSlot.Equals(value))
                {
                    this.currentInsertionSlot = value;
                    this.OnCurrentInsertionSlotChanged();
                }
            }
        }

        /// <summary>
        /// Reports a drop as in progress whenever a slot has been found under the pointer or hint.
        /// </summary>
        bool IDragDropHandler.IsDropping { get => !this.CurrentInsertionSlot.IsEmpty; }

        public FilterDragHandler(IViewController viewController, IRepoItem repoItem, IProgramSelectionService selectionService) : this(viewController, new FilterProviderHost(repoItem), selectionService) { }
        public FilterDragHandler(IViewController viewController, IGrouppedItemSet group, IProgramSelectionService selectionService) : this(viewController, new FilterProviderHost(group), selectionService) { }
        public FilterDragHandler(IViewController viewController, IRepoItemsSet repoSet, IProgramSelectionService selectionService) : this(viewController, new FilterProviderHost(repoSet), selectionService) { }
        /// <summary>
        /// Slots are read before the hints are shown, and FrameChanged is subscribed last so later
        /// scrolling or resizing rebuilds the hints at new positions.
        /// </summary>
        FilterDragHandler(IViewController viewController, FilterProviderHost filterProviderHost, IProgramSelectionService selectionService)
        {
            this.SelectionService = selectionService;
            this.FilterProviderHost = filterProviderHost;
            this.ViewController = viewController;
            this.slots = new List<FilterInsertionSlot>(FilterInsertionSlot.GetSlots(viewController.View));
            this.sectionHints = new List<ArrowHint>();
            // Passing false shows hints only when none exist, which holds here because the list
            // was just created.
            this.ShowInsertionHints(false);
            this.View.Canvas.FrameChanged += Canvas_FrameChanged;
        }

        private void Canvas_FrameChanged(object sender, EventArgs e)
        {
            // Forces a rebuild because the hint screen positions depend on the canvas frame.
            ShowInsertionHints(true);
        }

        /// <summary>
        /// The Acquire case sets a reason for the tooltip, while the Initialize case returns true
        /// with a null reason, so its tooltip has the star line but no italic line.
        /// </summary>
        private bool IsSectionSuggested(MacrofilterVariantSection section, out string suggestionReason)
        {
            suggestionReason = null;

            if (section.SectionType == MacrofilterVariantSectionType.Acquire && FilterProviderHost.IsAquisitionItem)
            {
                suggestionReason = Translator.Tr("Image acquisition filters are suggested to be dropped into the ACQUIRE section.");
                return true;
            }

            if (section.SectionType == MacrofilterVariantSectionType.Initialize && FilterProviderHost.IsInitializationItem)
            {
                return true;
            }
            
            return false;
        }

        private void ShowInsertionHints(bool reshow)
        {
            // Runs when section suggestions are enabled and either no hints exist yet or a rebuild
            // is forced.
            if (this.View.Canvas.Settings.ShowSectionSuggestions && (!this.sectionHints.Any() | reshow))
            {
                this.HideInsertionHints();
                var availableSections = this.View.MacrofilterVariant.AvailableSections;
                // With at most one section region on the view and no suggested Initialize section,
                // no hints are shown; the earlier HideInsertionHints call means a forced rebuild
                // in this state leaves none.
                if (this.View.Elements.OfType<SectionRegion>().Count() <= 1 && !availableSections.Where(s => s.SectionType == MacrofilterVariantSectionType.Initialize && IsSectionSuggested(s, out string reason)).Any())
                    return;

                var location = this.ViewController.ProgramCanvas.Frame;
                // Hints are anchored 10 DPI-scaled pixels left of the right edge of the canvas
                // frame.
                var hintXPosition = location.Width - HighDPIHelper.Rescale(10);

                foreach (var section in availableSections)
                {
                    // Left is the normal arrow; null means no arrow, used whenever the hint is
                    // pinned to a frame edge instead of pointing at its section.
                    ArrowDirection? dir = ArrowDirection.Left;
                    var isSuggested = IsSectionSuggested(section, out var suggestionReason);
                    var sectionRegion = this.View.Elements.OfType<SectionRegion>().Where(s => s.Section == section).FirstOrDefault();
                    int yPosition = 0;

                    if (isSuggested || sectionRegion != null)
                    {
                        if (sectionRegion != null)
                        {
                            // A non-suggested section is skipped unless its region shows in the
                            // frame: top inside, bottom inside, or the region spanning the frame.
                            // Example: frame 100..400, region at 50 with height 30 ends at 80 and
                            // is skipped; a region at 350 with height 100 has its top inside and
                            // is kept.
                            if (!isSuggested && !(
                                (sectionRegion.Position >= View.Canvas.Frame.Y && sectionRegion.Position <= View.Canvas.Frame.Bottom) ||
                                (sectionRegion.Position + sectionRegion.Height >= View.Canvas.Frame.Y && sectionRegion.Position + sectionRegion.Height <= View.Canvas.Frame.Bottom) ||
                                (sectionRegion.Position <= View.Canvas.Frame.Y && sectionRegion.Position + sectionRegion.Height >= View.Canvas.Frame.Bottom)))
                                continue;

                            // Aims at the middle of the section title; a title centre above or
                            // below the frame, as with a suggested section scrolled out of view,
                            // is clamped to that edge with no arrow.
                            yPosition = sectionRegion.Position + sectionRegion.Title.Size.Height / 2;
                            if (yPosition < View.Canvas.Frame.Top)
                            {
                                yPosition = View.Canvas.Frame.Top;
                                dir = null;
                            }
                            else if (yPosition > View.Canvas.Frame.Bottom)
                            {
                                yPosition = View.Canvas.Frame.Bottom;
                                dir = null;
                            }
                        }
                        else if (isSuggested)
                        {
                            // A suggested section with no region on the view gets a hint pinned to
                            // the frame top.
                            yPosition = View.Canvas.Frame.Top;
                            dir = null;
                        }
                        else
                            continue;

                        var toolTip = new ToolTipDocument();
                        // Suggested sections get a bold star and usage hint, plus an italic reason
                        // line when one was given.
                        if (isSuggested)
                        {
                            toolTip.AddText("★ ", FontStyle.Bold);
                            toolTip.AddText(section.GetUsageHint(), FontStyle.Bold);
                            if (!string.IsNullOrWhiteSpace(suggestionReason))
                            {
                                toolTip.FeedLine();
                                toolTip.AddText(suggestionReason, FontStyle.Italic);
                            }
                        }
                        else
                            toolTip.AddText(section.GetUsageHint(), FontStyle.Regular);

                        // The anchor is converted from program to control coordinates and then to
                        // screen coordinates because each hint is a separate top-level form.
                        var hint = new ArrowHint(toolTip, SystemFonts.MessageBoxFont, this.ViewController.ProgramCanvas.GetControl().PointToScreen(this.ViewController.ProgramCanvas.ProgramToControl(new Point(hintXPosition, yPosition))), dir);
                        // UpdateInsertionSlot reads this tag back to learn which section a drop on
                        // the hint targets.
                        hint.Form.Tag = section;
                        // The hint forms accept drops themselves and feed the same handlers as the
                        // canvas.
                        hint.Form.DragEnter += OnDragEnter;
                        hint.Form.DragOver += OnDragOver;
                        hint.Form.DragDrop += OnDragDrop;
                        hint.Form.DragLeave += OnDragLeave;
                        hint.Form.TopLevel = true;
                        this.sectionHints.Add(hint);
                    }
                }

                // If any hint passes the right edge of the screen found from the point
                // (hintXPosition, 10), all hints move to the left side of the canvas and arrows
                // turn right. Example: frame width 800 at scale 1 shifts every hint 780 pixels
                // left.
                if(this.sectionHints.Where(h => h.Form.Right > Screen.FromPoint(new Point(hintXPosition, 10)).Bounds.Right).Any())
                {
                    foreach (var hint in this.sectionHints)
                    {
                        if (hint.Direction.HasValue)
                            hint.Direction = ArrowDirection.Right;

                        hint.Position = new Point(hint.Position.X - ViewController.ProgramCanvas.Frame.Width + HighDPIHelper.Rescale(20), hint.Position.Y);
                    }
                }

                // Stacks the hints in section order so each top sits at least 4 pixels below the
                // previous bottom; a hint pushed down loses its arrow because it no longer lines
                // up with its section.
                var topMostPosition = 0;
                foreach (var hint in this.sectionHints)
                {
                    if (hint.Form.Top < topMostPosition)
                    {
                        hint.Form.Top = topMostPosition;
                        hint.Direction = null;
                    }
                    topMostPosition = hint.Form.Bottom + 4;
                    hint.Show();
                }
            }
        }

        private void OnDragLeave(object sender, EventArgs e)
        {
            // Clearing the slot raises Changed, so the gap line is removed.
            this.CurrentInsertionSlot = FilterInsertionSlot.Empty;
        }
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            // The slot is recomputed at the drop point before OnFinished reads it.
            this.UpdateInsertionSlot(sender, new Point(e.X, e.Y));
            this.OnFinished();
        }
        private void OnDragOver(object sender, DragEventArgs e)
        {
            this.UpdateInsertionSlot(sender, new Point(e.X, e.Y));
            // Copy is offered only while a slot that accepts the dragged filter is found.
            e.Effect = (this.CurrentInsertionSlot.IsEmpty ? DragDropEffects.None : DragDropEffects.Copy);
        }
        private void OnDragEnter(object sender, DragEventArgs e)
        {
            this.UpdateInsertionSlot(sender, new Point(e.X, e.Y));
            e.Effect = (this.CurrentInsertionSlot.IsEmpty ? DragDropEffects.None : DragDropEffects.Copy);
        }

        private void HideInsertionHints()
        {
            // After Dispose the hints have already been disposed and cleared, so nothing is left
            // to do.
            if (this.disposed)
                return;
            foreach (var hint in this.sectionHints)
                hint.Dispose();
            this.sectionHints.Clear();
        }

        private void OnCurrentInsertionSlotChanged()
        {
            // An empty rectangle is sent with the invalidation request.
            this.Changed?.Invoke(this, new InvalidateEventArgs(Rectangle.Empty));
        }

        /// <summary>
        /// A drop on a hint window picks a slot from that hint's section; everything else,
        /// including calls with this as sender, falls through to hit testing at the screen point.
        /// </summary>
        private void UpdateInsertionSlot(object sender, Point screenLocation)
        {
            var form = sender as Form;
            if(form?.Tag is MacrofilterVariantSection section)
            {
                if (form.Bounds.Contains(screenLocation))
                { 
                    var region = this.View.Regions.OfType<SectionRegion>().Where(s => s.Section == section).FirstOrDefault();
                    if(region != null)
                    {
                        // The hint's left-middle point replaces the pointer position, so the
                        // result does not depend on where inside the hint the pointer is.
                        screenLocation = new Point(form.Left, form.Top + form.Height / 2);
                        var programLocation = this.View.Canvas.ScreenToProgram(screenLocation);

                        // A hint below its region selects the last accepting slot of the section.
                        // Example: region at 200 with height 300 and the hint at program y 600
                        // gives 600 > 500, so the last slot.
                        if (programLocation.Y > region.Position + region.Height)
                        { 
                            this.CurrentInsertionSlot = this.slots.Where(slot => slot.Section == section && slot.CanAccept(this.FilterProviderHost)).LastOrDefault();
                            return;
                        }
                        // A hint level with its region matches neither branch and falls through to
                        // hit testing at the hint's own converted point.
                        if (programLocation.Y < region.Position)
                        {
                            this.CurrentInsertionSlot = this.slots.Where(slot => slot.Section == section && slot.CanAccept(this.FilterProviderHost)).FirstOrDefault();
                            return;
                        }
                    }
                    else
                    {
                        // A section without a region on the view gets a slot appending after its
                        // existing instances, with -1 for the remaining values.
                        this.CurrentInsertionSlot = new FilterInsertionSlot(section, section.Instances.Count, -1, -1, -1);
                        return;
                    }
                }
            }
            var programPosition = this.View.Canvas.ScreenToProgram(screenLocation);
            // The first slot that both contains the point and accepts the filter wins; no match
            // leaves the slot as the LINQ default.
            CurrentInsertionSlot = this.slots.Where(slot => slot.ContainsPoint(programPosition) && slot.CanAccept(this.FilterProviderHost)).FirstOrDefault();
        }

        /// <summary>
        /// The canvas path passes this as sender, so UpdateInsertionSlot skips the hint-form
        /// branch; every method here reports the event as handled.
        /// </summary>
        public bool DragOver(DragEventArgs drgevent)
        {
            this.OnDragOver(this, drgevent);
            return true;
        }
        public bool DragEnter(DragEventArgs drgevent)
        {
            this.OnDragEnter(this, drgevent);
            return true;
        }
        public bool DragLeave(EventArgs e)
        {
            this.OnDragLeave(this, e);
            return true;
        }
        public Task<bool> DragDrop(DragEventArgs drgevent)
        {
            this.OnDragDrop(this, drgevent);
            // The drop, including any direct insertion, finishes before the completed task is
            // returned.
            return Task.FromResult(true);
        }
        public bool QueryContinueDrag(QueryContinueDragEventArgs qcdevent)
        {
            return false;
        }
        public bool GiveFeedback(GiveFeedbackEventArgs gfbevent)
        {
            return false;
        }

        /// <summary>
        /// Cleanup runs first on every call; Finished is raised only when the slot is non-empty,
        /// still accepts the filter and has a section.
        /// </summary>
        private void OnFinished()
        {
            this.View.Canvas.FrameChanged -= Canvas_FrameChanged;
            this.HideInsertionHints();
            if (!this.CurrentInsertionSlot.IsEmpty && this.CurrentInsertionSlot.CanAccept(this.FilterProviderHost))
            {
                var section = this.CurrentInsertionSlot.Section;
                if (section != null)
                {
                    FilterInstance instance = null;
                    switch (this.FilterProviderHost.Type)
                    { 
                        case FilterProviderHostType.RepoItem:
                        // A single repository item is inserted directly at the slot index.
                        instance = this.ProgramModifier.AddFilterInstance(this.FilterProviderHost.RepoItem, section, this.CurrentInsertionSlot.Index);
                        break;

                        case FilterProviderHostType.GrouppedItemSet:
                        case FilterProviderHostType.ItemSet:
                            IRepoItem singleItem = null;
                            int eligibleItems = 0;
                            // Counts elements at or below the current user level across all sets;
                            // singleItem is the first set's default item or first eligible
                            // element, and later sets do not replace it.
                            if(this.FilterProviderHost.Type == FilterProviderHostType.GrouppedItemSet)
                            {
                                foreach(var set in this.FilterProviderHost.GrouppedItemSet.Items)
                                {
                                    var elements = set.Elements.Where(el => (int)el.UserLevel <= (int)AVSSettings.Instance.UserLevel).ToList();
                                    eligibleItems += elements.Count;
                                    singleItem = singleItem ?? set.DefaultItem ?? elements.FirstOrDefault();
                                }
                            }
                            else
                            {
                                var elements = this.FilterProviderHost.RepoItemSet.Elements.Where(el => (int)el.UserLevel <= (int)AVSSettings.Instance.UserLevel).ToList();
                                eligibleItems += elements.Count;
                                singleItem = this.FilterProviderHost.RepoItemSet.DefaultItem ?? elements.FirstOrDefault();
                            }
                            // Exactly one eligible element with a candidate is inserted without
                            // asking. Example: two sets with one and zero eligible elements give a
                            // count of 1 and a direct insert.
                            if (eligibleItems == 1 && singleItem != null)
                            {
                                instance = this.ProgramModifier.AddFilterInstance(singleItem, section, this.CurrentInsertionSlot.Index);
                            }
                            else
                            { 
                                FilterOptionSelectionDialog dialog;
                                bool hasInsertedAnything = false;

                                if (this.FilterProviderHost.Type == FilterProviderHostType.GrouppedItemSet)
                                    dialog = new FilterOptionSelectionDialog(this.FilterProviderHost.GrouppedItemSet);
                                else
                                    dialog = new FilterOptionSelectionDialog(this.FilterProviderHost.RepoItemSet, false);

                                // Runs each time the dialog requests an add. The first insert uses
                                // the slot index; later ones go after the section scope of the
                                // last selected instance when instance blocks are selected, so
                                // successive picks follow each other.
                                dialog.FilterAddRequested += (sender, repoItem) =>
                                {
                                    var insertionIndex = hasInsertedAnything && (this.SelectionService.GetSelectionType() & SelectionType.InstanceBlocks) == SelectionType.InstanceBlocks
                                        ? this.SelectionService.GetSelectedFilterInstances().Last().FindSectionScopeIndex() + 1 : this.CurrentInsertionSlot.Index;

                                    // The filter added is the dialog's SelectedFilter.
                                    instance = this.ProgramModifier.AddFilterInstance(dialog.SelectedFilter, section, insertionIndex);

                                    if (instance != null)
                                    {
                                        // Clearing and selecting inside one transaction replaces
                                        // the selection with the new instance.
                                        using (SelectionService.BeginTransaction())
                                        {
                                            this.SelectionService.Clear();
                                            this.SelectionService.Select(ModelElementHostProvider.ToElementHost(instance, this.View.MacrofilterInstance));
                                        }
                                    }
                                    // Reflects only the most recent add, so a failed add makes the
                                    // next one use the slot index again.
                                    hasInsertedAnything = instance != null;
                                };
                                // Show does not block, so Finished is raised right away and
                                // instance is still null below; later adds happen after this
                                // handler has finished.
                                dialog.Show();
                            }
                        break;

                    }
                    if (instance != null)
                        this.SelectionService.Select(instance, this.View.MacrofilterInstance, false);

                    this.Finished?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unsubscribes and disposes hints once; disposed is set only afterwards so
        /// HideInsertionHints still runs here.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed && disposing)
            {
                this.View.Canvas.FrameChanged -= Canvas_FrameChanged;
                HideInsertionHints();
            }
            this.disposed = true;
        }

        #region IDisposable implementation
        /// <summary>
        /// Read by HideInsertionHints to skip work after disposal.
        /// </summary>
        private bool disposed;
        #endregion
    }
}

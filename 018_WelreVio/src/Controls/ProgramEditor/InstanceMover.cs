/*
 * Runs a drag operation that moves or copies a group of filter instances to a new place in a
 * program view. The constructor records the instances and their blocks, builds the candidate
 * insertion slots and puts the pointer at the start point. Left-button mouse moves past the drag
 * distance set Location, which selects the slot under it. Selecting a slot updates Text, the
 * tooltip and a repaint request, and restarts a one-second timer that expands the hovered section.
 * Painting and the tooltip read the shared IsChanged, isMovementAllowed and Text state, and Finish
 * applies the change and raises Finished.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using ZENLEVIO.Common;
using TallaRo.Controls;
using TallaRo.Drawing;
using WelreVio;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Program;
using TallaRo.Controls.Drawing;
using Timer = System.Windows.Forms.Timer;

namespace WelreVio.Controls.ProgramEditor
{
    internal class InstanceMover : IViewInputInterpreter, IImageToolTipProvider, IToolTipProvider
    {
        /// <summary>
        /// Restarted on every changed slot selection; when it ticks it expands the hovered section
        /// and rebuilds the slots, so resting on a slot for a second opens its section.
        /// </summary>
        private readonly Timer expansionTimer;
        /// <summary>
        /// Candidate drop positions, refilled by CreateSlots whenever the layout may have changed.
        /// </summary>
        private readonly List<FilterInsertionSlot> slots;
        private FilterInsertionSlot currentSlot;
        /// <summary>
        /// Region of the last slot that counted as a change; it stays null until one is chosen, and
        /// Finish applies nothing while it is null.
        /// </summary>
        private SectionRegion currentSectionRegion;
        private readonly IEnumerable<FilterInstance> movingInstances;
        private readonly IEnumerable<IFilterInstanceBlock> movingBlocks;
        private Point startPoint;
        /// <summary>
        /// False when the current slot rejected the instances, which switches painting to red and
        /// the tooltip to the forbidden icon.
        /// </summary>
        private bool isMovementAllowed;

        private Point location;

        private string text;

        /// <summary>
        /// When true, IsChanged treats a pointer that has not left the drag distance as no change
        /// even while copying.
        /// </summary>
        private readonly bool mouseMode;

        public event InvalidateEventHandler Changed;

        public event EventHandler Finished;

        /// <summary>
        /// The mover never asks for a cursor change, so handlers added here are simply dropped.
        /// </summary>
        event EventHandler<CursorChangeRequestEventArgs> IViewInputInterpreter.CursorChangeRequested
        {
            add
            {
            }
            remove
            {
            }
        }

        public IViewController ViewController { get; }

        public IProgramView View
        {
            get { return ViewController.View; }
        }

        public Cursor DefaultCursor
        {
            get { return Cursors.Default; }
        }

        /// <summary>
        /// The setter reacts only to a different slot; a Ctrl press changes IsCopying without
        /// changing the slot, so the key handlers call OnCurrentSlotChanged directly.
        /// </summary>
        public FilterInsertionSlot CurrentSlot
        {
            get { return currentSlot; }
            set
            {
                if (!currentSlot.Equals(value))
                {
                    currentSlot = value;
                    OnCurrentSlotChanged();
                }
            }
        }

        public IEnumerable<FilterInsertionSlot> Slots
        {
            get { return slots; }
        }

        public IEnumerable<FilterInsertionSlot> InitialSlots
        {
            get { return initialSlots; }
        }

        public Point Location
        {
            get { return location; }
            private set
            {
                if (location != value)
                {
                    location = value;
                    OnLocationChanged();
                }
            }
        }

        public string Text
        {
            get { return text; }
            private set
            {
                if (text != value)
                {
                    text = value;
                    OnTextChanged();
                }
            }
        }

        /// <summary>
        /// Read live from the keyboard, so it can differ between calls, and it is true only when
        /// Ctrl is the sole modifier held.
        /// </summary>
        public bool IsCopying
        {
            get { return Control.ModifierKeys == Keys.Control; }
        }

        /// <summary>
        /// Parsed as (mouseMode &amp;&amp; not dragged) || not copying. When copying past the drag
        /// distance, any position counts, even the original one. Otherwise the slot must be
        /// non-empty and not one of the two slots around the moved block, because dropping there
        /// would change nothing.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                if (mouseMode && !IsDragDistance(startPoint, Location) || !IsCopying)
                {
                    return !CurrentSlot.IsEmpty && !initialSlots.Contains(CurrentSlot);
                }
                return true;
            }
        }

        private void OnCurrentSlotChanged()
        {
            // The timer is stopped first so an expansion pending for the previous slot cannot
            // fire.
            expansionTimer.Stop();
            isMovementAllowed = true;
            if (IsChanged)
            {
                string message;
                if (!currentSlot.CanAccept(View, movingInstances, IsCopying, out message))
                {
                    Text = message;
                    isMovementAllowed = false;
                }
                else if (IsCopying)
                {
                    Text = Translator.TrContext("Copy here", "Moving filter instances");
                }
                else
                {
                    Text = Translator.TrContext("Move here", "Moving filter instances");
                }
                // Kept for the expansion timer and for Finish.
                currentSectionRegion = CurrentSlot.GetRegion(View);
                expansionTimer.Start();
            }
            else
            {
                Text = string.Empty;
            }
            OnChanged();
        }

        private void OnTextChanged()
        {
            OnChanged();
        }

        private void OnLocationChanged()
        {
            // Until the pointer leaves the drag distance no slot is selected; FirstOrDefault gives
            // the default slot when none contains the point.
            if (IsDragDistance(startPoint, Location))
            {
                CurrentSlot = slots.FirstOrDefault(slot => slot.ContainsPoint(Location));
                return;
            }
            CurrentSlot = FilterInsertionSlot.Empty;
        }

        private void OnChanged()
        {
            Changed?.Invoke(this, new InvalidateEventArgs(Rectangle.Empty));
            // The tooltip follows the pointer when no slot is selected, and otherwise sits one
            // pixel below the slot's gap.
            View.Canvas.SetToolTipElement(this, CurrentSlot.IsEmpty ? Location : new Point(0, CurrentSlot.GapPosition + 1), false);
        }

        /// <summary>
        /// The slots directly above and below the first moving block, filled by CreateSlots and
        /// used by IsChanged.
        /// </summary>
        private readonly FilterInsertionSlot[] initialSlots = new FilterInsertionSlot[2];

        public InstanceMover(IEnumerable<FilterInstance> instances, Point startPoint, IViewController viewController, bool mouseMode = true)
        {
            if (instances == null) throw new ArgumentNullException(nameof(instances));
            if (!instances.Any()) throw new ArgumentException("Empty collection of the instances to be moved.");
            ViewController = viewController ?? throw new ArgumentNullException(nameof(viewController));
            this.movingInstances = instances.ToList();
            this.startPoint = startPoint;
            this.mouseMode = mouseMode;
            this.movingBlocks = View.Blocks.OfType<IFilterInstanceBlock>().Where((block) => instances.Contains(block.FilterInstance)).ToList();
            IFilterInstanceBlock selectedBlock = movingBlocks.First();
            this.slots = new List<FilterInsertionSlot>();
            this.CreateSlots(selectedBlock);

            this.expansionTimer = new Timer();
            // The handler stops the timer so it fires once per selection. Expanding a section
            // moves the blocks, so the slots are rebuilt and the slot under Location is chosen
            // again.
            this.expansionTimer.Tick += (s, e) =>
            {
                expansionTimer.Stop();
                if (!CurrentSlot.IsEmpty)
                {
                    this.currentSectionRegion.Expanded = true;
                }
                this.CreateSlots(selectedBlock);
                CurrentSlot = this.slots.FirstOrDefault(slot => slot.ContainsPoint(this.Location));
                View.Invalidate();
            };
            this.expansionTimer.Interval = 1000;
            // This runs last because it reaches OnCurrentSlotChanged, which uses the timer. At
            // zero distance it leaves the slot empty.
            this.Location = startPoint;
        }

        private void CreateSlots(IFilterInstanceBlock selectedBlock)
        {
            slots.Clear();
            slots.AddRange(FilterInsertionSlot.GetSlots(View));

            // Counts the leading slots that end above the block's top. For example, if two slots
            // lie wholly above it, index is 2, and slots 2 and 3 bracket the block.
            int index = slots.TakeWhile(slot => slot.Bottom < selectedBlock.BoundingRect.Top).Count();
            // Guards index + 1; with too few slots, initialSlots keeps its previous entries.
            if (slots.Count > index + 1)
            {
                initialSlots[0] = slots[index];
                initialSlots[1] = slots[index + 1];
            }
        }

        public void KeyDown(KeyEventArgs e)
        {
            Keys key = e.KeyData;
            switch (key)
            {
                // LButton (1) | ShiftKey (16) equals ControlKey (17), so this is the KeyData of a
                // Ctrl press with the Control modifier set.
                case (Keys.LButton | Keys.ShiftKey | Keys.Control):
                case Keys.ControlKey:
                    OnCurrentSlotChanged();
                    e.Handled = true;
                    break;
                case Keys.Escape:
                    Finish(true);
                    e.Handled = true;
                    break;
                // Every other key is swallowed so it does not reach the view during the drag.
                default:
                    e.Handled = true;
                    break;
            }
        }

        public void KeyUp(KeyEventArgs e)
        {
            // Releasing Ctrl switches back from copy to move, so the slot state is evaluated
            // again.
            if (e.KeyData == Keys.ControlKey)
            {
                OnCurrentSlotChanged();
                e.Handled = true;
            };
        }

        private bool IsDragDistance(Point startPoint, Point currentPoint)
        {
            // Only vertical travel counts, with a threshold three times the system drag height; a
            // drag height of 4 gives 12 pixels.
            return Math.Abs(currentPoint.Y - startPoint.Y) >= SystemInformation.DragSize.Height * 3;
        }

        bool IViewInputInterpreter.MouseDown(MouseEventArgs e)
        {
            return false;
        }

        bool IViewInputInterpreter.MouseWheel(MouseEventArgs e)
        {
            return false;
        }

        bool IViewInputInterpreter.MouseDoubleClick(MouseEventArgs e)
        {
            return false;
        }

        public bool MouseMove(MouseEventArgs e)
        {
            // X is fixed at 0 because slots are matched by vertical position only.
            if (e.Button == MouseButtons.Left && IsDragDistance(startPoint, e.Location))
            {
                Location = new Point(0, e.Location.Y);
                return true;
            }
            return false;
        }

        public bool MouseUp(MouseEventArgs e)
        {
            // Any button release ends the operation.
            Finish(false);
            return true;
        }

        void IViewInputInterpreter.MouseLeave()
        {
        }

        public void Finish(bool cancel)
        {
            // Disposing the timer first means no expansion can run after the operation ends.
            this.expansionTimer.Dispose();
            string message;
            // Acceptance is checked again because Ctrl may have changed since the slot was chosen.
            if (!cancel && IsChanged && currentSlot.CanAccept(View, movingInstances, IsCopying, out message) && currentSectionRegion != null)
            {
                // The target section is expanded so the moved or copied instances are visible.
                currentSectionRegion.Expanded = true;
                ViewController.ProgramModifier.MoveInstances(movingInstances, currentSlot.GetInsertionIndex(View, movingInstances, IsCopying), currentSlot.Section, IsCopying);
            }
            // Raised whether the operation was cancelled, rejected or applied.
            Finished?.Invoke(this, EventArgs.Empty);
        }

        void IViewInputInterpreter.PaintBackground(PaintEventArgs e)
        {
        }

        public void PaintForeground(PaintEventArgs e)
        {
            if (!IsChanged)
            {
                return;
            }

            Color color = isMovementAllowed ? Color.DarkGreen : Color.DarkRed;
            using (var pen = new Pen(Color.FromArgb(180, color)))
            {
                // The guide line is drawn across the full frame width only while the pointer is
                // over a slot.
                if (!CurrentSlot.IsEmpty)
                {
                    int guideY = (isMovementAllowed || !CurrentSlot.IsEmpty) ? CurrentSlot.GapPosition : Location.Y;
                    e.Graphics.DrawLine(pen, 0, guideY, View.Canvas.Frame.Right, guideY);
                }

                using (var brush = new SolidBrush(Color.FromArgb(60, Color.LawnGreen)))
                {
                    // Only moving blocks inside the visible frame are tinted, using a translucent
                    // fill.
                    foreach (var block in View.Blocks.OfType<IFilterInstanceBlock>().SkipAbove(View.Canvas.Frame.Top).IgnoreBelow(View.Canvas.Frame.Bottom).Where((fib) => movingInstances.Contains(fib.FilterInstance)))
                    {
                        e.Graphics.FillRectangle(brush, block.ActiveRect);
                    }
                }
            }
        }

        bool IToolTipProvider.IsToolTipStatic
        {
            get { return false; }
        }

        /// <summary>
        /// The icon is chosen in this order: forbidden first, then copy, then move. The document
        /// stays empty when nothing would change.
        /// </summary>
        private ToolTipDocument GetTipDocument()
        {
            ToolTipDocument doc = new ToolTipDocument();
            if (IsChanged)
            {
                if (!isMovementAllowed)
                {
                    doc.AddImage("forbidden_16px");
                }
                else if (IsCopying)
                {
                    doc.AddImage("add_16px");
                }
                else
                {
                    doc.AddImage("move_16px");
                }

                doc.AddText(" ");
                doc.AddText(Text);
            }
            return doc;
        }

        Size IImageToolTipProvider.GetSize(Point location)
        {
            // Measures with a screen device context, wrapping at a width of 600 scaled for DPI.
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                return ToolTipRenderer.Measure(graphics, GetTipDocument(), EditorFonts.ToolTip, HighDPIHelper.Rescale(600), true);
            }
        }

        void IImageToolTipProvider.Draw(Point location, DrawToolTipEventArgs args)
        {
            ToolTipRenderer.DrawDocument(args, GetTipDocument());
        }

        void IImageToolTipProvider.GetTip(Point location, out string imageAlternative, out Point tipLocation)
        {
            // Falls back to the document's plain text.
            imageAlternative = GetTipDocument().ToString();
            tipLocation = location;
        }

        bool IToolTipProvider.HasTip(Point location)
        {
            return IsChanged;
        }
    }
}

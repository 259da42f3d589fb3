/*
 * Keeps the ordered list of shapes shown on one display, together with selection, z-order, a
 * lockable slot and a bounded undo/redo history. Adding, inserting, removing and replacing shapes
 * subscribes or unsubscribes shape events, records undo steps and raises events; counter-based
 * suspension can defer these events and replay them on resume. Shape Changed events become Change
 * undo steps built from a snapshot of the selected shapes' exported data, which selection changes
 * keep current. Undo and Redo apply the same step objects in opposite directions, suspending
 * shape-set events and setting a flag so edits made during the replay are not recorded as new
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Garmetra;
using TallaRo.Data;

namespace TallaRo.Shapes
{
    public class ShapesManager
    {
        /// <summary>
        /// Once the history holds more steps than this, the oldest is dropped; for example, the
        /// 21st push removes the first step.
        /// </summary>
        private const int MaxUndoStackSize = 20;

        /// <summary>
        /// Records a slot and the shape that occupied it. Undo and Redo each swap ReplacedShape
        /// with the slot's current shape, so one object toggles between the two states.
        /// </summary>
        public class ShapeReplacedUndoStep
        {
            public int Index { get; private set; }
            public IShape ReplacedShape { get; set; }

            public ShapeReplacedUndoStep(int index, IShape replacedShape)
            {
                Index = index;
                ReplacedShape = replacedShape;
            }
        }

        /// <summary>
        /// Shapes, Indexes and Data are parallel lists. Indexes give the list positions used by Add
        /// and Remove, and Data holds exported shape states only for Change steps; it is null
        /// otherwise.
        /// </summary>
        public class ShapeUndoStep
        {
            public List<IShape> Shapes { get; private set; }
            public List<int> Indexes { get; private set; }

            public ShapeCommand Command { get; private set; }
            public List<Garmetra.Data> Data { get; private set; }

            /// <summary>
            /// Used for the selection snapshot, whose lists are filled and emptied as shapes are
            /// selected and deselected.
            /// </summary>
            public ShapeUndoStep()
            {
                Shapes = new List<IShape>();
                Indexes = new List<int>();
                Data = new List<Garmetra.Data>();
            }

            public ShapeUndoStep(IShape shape, int index, ShapeCommand command)
            {
                Shapes = new List<IShape> { shape };
                Indexes = new List<int> { index };
                Command = command;
                Data = null;
            }

            /// <summary>
            /// The lists are copied, so later edits to the live selection snapshot do not alter a
            /// step already pushed.
            /// </summary>
            public ShapeUndoStep(ICollection<IShape> shapes, ICollection<int> indexes, ICollection<Garmetra.Data> data)
            {
                Shapes = new List<IShape>(shapes);
                Indexes = new List<int>(indexes);
                Command = ShapeCommand.Change;
                Data = new List<Garmetra.Data>(data);
            }

            public ShapeUndoStep(ICollection<IShape> shapes, ICollection<int> indexes, ShapeCommand command)
            {
                Shapes = new List<IShape>(shapes);
                Indexes = new List<int>(indexes);
                Command = command;
                Data = null;
            }
        }

        public event EventHandler SelectionChanged;
        public event EventHandler ShapeAdded;
        public event EventHandler ShapeRemoved;
        public event EventHandler ShapeReplaced;
        public event EventHandler ShapeSetChanged;
        public event EventHandler CanRedoChanged;
        public event EventHandler CanUndoChanged;
        public event EventHandler LockedShapeIndexChanged;

        public IEnumerable<IShape> SelectedShapes
        {
            // Evaluated lazily on each enumeration, so it reflects the selection at the time of
            // reading.
            get { return shapes.Where(s => s != null && s.Selected); }
        }

        public IEnumerable<IShape> Shapes
        {
            get { return shapes; }
        }

        public IDisplay Display { get; private set; }
        public bool AllowShapeArray { get; set; }

        /// <summary>
        /// Suspension is counted, so nested suspend calls stay in effect until every one has been
        /// resumed.
        /// </summary>
        private bool CanRaiseSelectionEvents { get { return suspendedSelectionEventsCounter <= 0; } }


        private bool CanRaiseShapeSetEvents { get { return suspendedShapeSetEventsCounter <= 0; } }

        /// <summary>
        /// -1 means no slot is locked. While a slot is locked, AddShape replaces that slot instead
        /// of appending.
        /// </summary>
        public int LockedShapeIndex
        {
            get { return lockedShapeIndex; }
            set
            {
                if (lockedShapeIndex != value)
                {
                    lockedShapeIndex = value;
                    OnLockedShapeIndexChanged();
                }
            }
        }
        private int lockedShapeIndex = -1;

        private List<IShape> shapes;
        private int suspendedSelectionEventsCounter;
        /// <summary>
        /// Set when a selection change is suppressed, so the resume can raise one event for the
        /// whole batch.
        /// </summary>
        private bool pendingSelectionEvents;
        private int suspendedShapeSetEventsCounter;
        /// <summary>
        /// Bit flags for the Added, Removed and Replaced changes collected while shape-set events
        /// are suspended.
        /// </summary>
        private ShapeSetChange pendingShapeSetChanges;
        /// <summary>
        /// True while Undo or Redo applies a step, so Changed events raised during the replay do
        /// not push new steps. OnCanUndoRedoChange clears it.
        /// </summary>
        private bool isInUndoRedoOperation;
        private int undoSuspensionCounter;
        private bool pendingUndoableChange;
        /// <summary>
        /// A list rather than a stack so the oldest step can be dropped from index 0 when the limit
        /// is passed.
        /// </summary>
        private List<object> undoSteps;
        private Stack<object> redoSteps;
        /// <summary>
        /// Holds each selected shape and its data as exported at selection time or at the last
        /// push, which is the "before" state for the next Change step.
        /// </summary>
        private ShapeUndoStep selectedShapesUndoState;


        public ShapesManager(IDisplay display)
        {
            shapes = new List<IShape>();
            Display = display;
            Display.CoordinateSystemChanged += Display_CoordinateSystemChanged;
            undoSteps = new List<object>();
            redoSteps = new Stack<object>();
            selectedShapesUndoState = new ShapeUndoStep();
        }

        /// <summary>
        /// Shapes are hidden while the coordinate system is not calculated. CanUndo and CanRedo
        /// depend on the same condition, so both notifications are raised.
        /// </summary>
        private void Display_CoordinateSystemChanged(object sender, EventArgs e)
        {
            foreach (var shape in shapes)
                shape.Hidden = !Display.CoordinateSystem.Calculated;
            OnCanUndoRedoChange();
        }

        private void OnSelectionChanged()
        {
            if (CanRaiseSelectionEvents)
            {
                pendingSelectionEvents = false;
                if (SelectionChanged != null)
                    SelectionChanged(this, EventArgs.Empty);
            }
            else
                pendingSelectionEvents = true;
        }

        private void OnShapeSetChanged(ShapeSetChange changeType)
        {
            if (CanRaiseShapeSetEvents)
            {
                // Clears only the bits of the change being reported, so other pending kinds stay
                // queued.
                pendingShapeSetChanges &= ~changeType;
                if (ShapeSetChanged != null)
                    ShapeSetChanged(this, EventArgs.Empty);
            }
            else
                pendingShapeSetChanges |= changeType;
        }

        private void OnShapeRemoved()
        {
            // Any removal clears the lock, which unfreezes every shape.
            LockedShapeIndex = -1;

            if (CanRaiseShapeSetEvents && ShapeRemoved != null)
                ShapeRemoved(this, EventArgs.Empty);

            OnShapeSetChanged(ShapeSetChange.Removed);
        }

        private void OnShapeAdded()
        {
            if (CanRaiseShapeSetEvents && ShapeAdded != null)
                ShapeAdded(this, EventArgs.Empty);

            OnShapeSetChanged(ShapeSetChange.Added);
        }

        private void OnShapeReplaced()
        {
            if (CanRaiseShapeSetEvents && ShapeReplaced != null)
                ShapeReplaced(this, EventArgs.Empty);

            OnShapeSetChanged(ShapeSetChange.Replaced);
        }

        private void OnLockedShapeIndexChanged()
        {
            for (int i = 0; i < shapes.Count; ++i)
            {
                // Example: with four shapes and index 2 locked, shapes 0, 1 and 3 are frozen;
                // setting -1 unfreezes all of them.
                shapes[i].Frozen = lockedShapeIndex != -1 && i != lockedShapeIndex;
            }

            if (LockedShapeIndexChanged != null)
                LockedShapeIndexChanged(this, EventArgs.Empty);
        }

		public void SuspendSelectionEvents()
		{
			++suspendedSelectionEventsCounter;
        }

        public void ResumeSelectionEvents(bool handlePendingEvents)
        {
            // The counter is clamped at zero, so an extra resume cannot leave it negative and
            // block later events.
            if (--suspendedSelectionEventsCounter <= 0)
            {
                suspendedSelectionEventsCounter = 0;
                if (handlePendingEvents && pendingSelectionEvents)
                    OnSelectionChanged();
            }
        }

        public void SuspendShapeSetEvents()
        {
            ++suspendedShapeSetEventsCounter;
        }

        public void ResumeShapeSetEvents(bool consumePendingEvents)
        {
            if (--suspendedShapeSetEventsCounter <= 0)
            {
                suspendedShapeSetEventsCounter = 0;
                // With consumePendingEvents false, the queued changes are discarded without
                // raising any event.
                if (consumePendingEvents && pendingShapeSetChanges != ShapeSetChange.None)
                {
                    // Replay order is Added, then Removed, then Replaced. The replayed removal
                    // also resets LockedShapeIndex to -1.
                    if ((pendingShapeSetChanges & ShapeSetChange.Added) > 0)
                        OnShapeAdded();

                    if ((pendingShapeSetChanges & ShapeSetChange.Removed) > 0)
                        OnShapeRemoved();

                    if ((pendingShapeSetChanges & ShapeSetChange.Replaced) > 0)
                        OnShapeReplaced();
                }
                pendingShapeSetChanges = ShapeSetChange.None;
            }
        }


        /// <summary>
        /// Every edit to a shape repaints the display and records a Change step from the selection
        /// snapshot, or marks one as pending while undo recording is suspended.
        /// </summary>
        private void shape_Changed(object sender, EventArgs e)
        {
            Display.Invalidate();
            PushUndoableChange();
        }

        private void shape_SelectedChanged(object sender, EventArgs e)
        {
            var senderShape = (IShape)sender;
            if (senderShape.Selected)
            {
                // Each shape is stored once, with its data at the same index in the Data list, so
                // the two lists stay aligned.
                if (!selectedShapesUndoState.Shapes.Contains(senderShape))
                {
                    selectedShapesUndoState.Shapes.Add(senderShape);
                    selectedShapesUndoState.Data.Add(senderShape.Export());
                }
            }
            else
            {
                var index = selectedShapesUndoState.Shapes.IndexOf(senderShape);
                if (index != -1)
                {
                    selectedShapesUndoState.Shapes.RemoveAt(index);
                    selectedShapesUndoState.Data.RemoveAt(index);
                }
            }
            OnSelectionChanged();
        }

		public void ClearSelection()
		{
			// Batches the deselection so listeners get at most one SelectionChanged instead of one
			// per shape.
			SuspendSelectionEvents();
			foreach (var shape in shapes)
				shape.Selected = false;
            ResumeSelectionEvents(true);
        }

        public void SelectAll()
        {
            SuspendSelectionEvents();
            // Hidden shapes are left unselected.
            foreach (var shape in shapes.Where(s => !s.Hidden))
                shape.Selected = true;
            ResumeSelectionEvents(true);
        }

        public void BringToFront(IShape shape)
        {
            IShape result = shape;

            // A shape held inside a compound shape is moved by moving its top-level compound. If
            // neither is in the list, nothing happens.
            if (!shapes.Contains(result))
            {
                result = shapes.OfType<ICompoundShape>()
                    .FirstOrDefault(cs => cs.InnerShapes.Contains(shape)) as IShape;
            }

            if (!shapes.Contains(result))
                return;

            shapes.Remove(result);
            shapes.Add(result);

            // When events are not suspended this raises only ShapeSetChanged. When they are
            // suspended, both flags are queued, so the resume raises ShapeAdded and ShapeRemoved
            // and also clears the lock.
            OnShapeSetChanged(ShapeSetChange.Removed | ShapeSetChange.Added);
        }

        public void SendToBack(IShape shape)
        {
            IShape result = shape;

            if (!shapes.Contains(result))
            {
                result = shapes.OfType<ICompoundShape>()
                    .FirstOrDefault(cs => cs.InnerShapes.Contains(shape)) as IShape;
            }

            if (!shapes.Contains(result))
                return;

            shapes.Remove(result);
            shapes.Insert(0, result);

            OnShapeSetChanged(ShapeSetChange.Removed | ShapeSetChange.Added);
        }

        /// <summary>
        /// Every shape in the list is hooked to selection and change tracking; the remove and
        /// replace paths unhook it again.
        /// </summary>
        private void SubscribeShapeEvents(IShape shape)
        {
            if (shape == null)
                throw new ArgumentNullException("Cannot add null shape. To simulate an empty shape use NilShape object instead.");
            shape.SelectedChanged += shape_SelectedChanged;
            shape.Changed += shape_Changed;
        }

        private void UnsubscribeShapeEvents(IShape shape)
        {
            if (shape == null)
                throw new ArgumentNullException("Cannot add null shape. To simulate an empty shape use NilShape object instead.");
            shape.SelectedChanged -= shape_SelectedChanged;
            shape.Changed -= shape_Changed;
        }

        public void AddShape(IShape shape)
        {
            // With a locked slot, the new shape takes that slot's place, and the step is recorded
            // as a replacement.
            if (LockedShapeIndex != -1)
                ReplaceShape(shape, LockedShapeIndex);
            else
                InsertShape(shape, shapes.Count, true);
        }

        public void InsertShape(IShape shape, int index)
        {
            InsertShape(shape, index, true);
        }

        private void InsertShape(IShape shape, int index, bool allowUndo)
        {
            if (shape == null)
                throw new ArgumentNullException("Cannot add null shape. To simulate an empty shape use NilShape object instead.");

            // A new shape starts hidden when the coordinate system is not calculated, matching the
            // shapes already in the list.
            shape.Hidden = !Display.CoordinateSystem.Calculated;
            shapes.Insert(index, shape);
            SubscribeShapeEvents(shape);
            if (allowUndo)
                PushUndoableChange(new ShapeUndoStep(shape, index, ShapeCommand.Add));
            OnShapeAdded();
        }

        public void RemoveAt(int index)
        {
            if (shapes[index] == null)
            {
                UnsubscribeShapeEvents(shapes[index]);
                shapes.RemoveAt(index);
                PushUndoableChange(new ShapeUndoStep(null, index, ShapeCommand.Remove));
                OnShapeSetChanged(ShapeSetChange.Removed);
            }
            else
                RemoveShape(shapes[index]);
        }

        public void RemoveShape(IShape shape)
        {
            RemoveShape(shape, true);
        }

        private void RemoveShape(IShape shape, bool canUndo)
        {
            // The index is captured before removal so the Remove step can put the shape back at
            // the same position.
            var index = shapes.IndexOf(shape);
            shapes.Remove(shape);
            if (canUndo)
                PushUndoableChange(new ShapeUndoStep(shape, index, ShapeCommand.Remove));
            UnsubscribeShapeEvents(shape);
            OnShapeRemoved();
        }

        public void RemoveShapes(IEnumerable<IShape> shapesToRemove)
        {
            if (shapesToRemove.Any())
            {
                SuspendShapeSetEvents();
                // The input is copied first because callers such as Clear and the predicate
                // overload pass live views of the shape list, which removal would change during
                // enumeration.
                var shapesToRemoveList = new List<IShape>(shapesToRemove);
                // Positions are taken before anything is removed. Example: for [a, b, c], removing
                // a and c records [0, 2]; Undo inserts a at 0, giving [a, b], then c at 2, giving
                // [a, b, c].
                var indexes = shapesToRemoveList.Select(shape => shapes.IndexOf(shape)).ToList();
                // One step covers the whole batch, so a single Undo restores every removed shape.
                PushUndoableChange(new ShapeUndoStep(shapesToRemoveList, indexes, ShapeCommand.Remove));

                foreach (var shape in shapesToRemoveList)
                    RemoveShape(shape, false);

                ResumeShapeSetEvents(true);
            }
        }

        public void RemoveShapes(Func<IShape, bool> shapesToRemove)
        {
            // A null predicate matches nothing, so no shape is removed.
            var shapesToBeRemoved = shapes.Where(s => shapesToRemove != null && shapesToRemove(s));
            if (shapesToBeRemoved.Any())
                RemoveShapes(shapesToBeRemoved);
        }

        public void ReplaceShape(IShape shape, int index)
        {
            ReplaceShape(shape, index, true);
        }

        private void ReplaceShape(IShape shape, int index, bool allowUndo)
        {
            if (index < 0 || index >= shapes.Count)
                throw new ArgumentOutOfRangeException("index");
            if (shape == null)
                throw new ArgumentNullException("Cannot replace a shape with a null. To simulate an empty shape use NilShape object instead.");
            // The outgoing shape is unhooked, but it is kept in the undo step so Undo can restore
            // it.
            var replacedShape = shapes[index];
            if (replacedShape != null)
                UnsubscribeShapeEvents(replacedShape);

            // If this shape index is locked only replaced sahpe could have been selected.
            if (replacedShape != null && replacedShape.Selected && index == lockedShapeIndex)
                shape.Selected = true;

            shapes[index] = shape;
            if (shape != null)
                SubscribeShapeEvents(shape);

            // The step stores the previous occupant; the new shape is read back from the slot when
            // the step is undone.
            if (allowUndo)
                PushUndoableChange(new ShapeReplacedUndoStep(index, replacedShape));
            OnShapeReplaced();
        }

        public void Clear()
        {
            // Goes through RemoveShapes, so the whole clear is one undoable step and shape-set
            // events are batched.
            RemoveShapes(shapes);
        }

        /// <summary>
        /// Unions the boxes of non-empty shapes, or only of selected ones, and maps the result
        /// through the coordinate system's transform unless that system is a grid system.
        /// </summary>
        public RectangleF GetElementsBoundingBox(bool selectedOnly)
        {
            var result = RectangleF.Empty;

            foreach (var shape in shapes)
            {
                if (shape != null && !shape.IsEmpty)
                {
                    if (selectedOnly && !shape.Selected)
                        continue;

                    // The first contributing box starts the union. A box equal to RectangleF.Empty
                    // leaves the result unset, so the next box starts it again.
                    if (result == RectangleF.Empty)
                        result = shape.GetBoundingBox();
                    else
                        result = RectangleF.Union(result, shape.GetBoundingBox());
                }
            }

            if (!Display.CoordinateSystem.IsGridSystem && !result.IsEmpty)
            {
                var boundingBoxPoints = new[]
                {
                    result.Location,
                    new PointF(result.Right, result.Bottom)
                };
                using (var tm = Display.CoordinateSystem.GetTransformMatrix())
                {
                    tm.TransformPoints(boundingBoxPoints);
                    // Only two opposite corners are transformed. Rebuilding the box from their
                    // minimum and maximum keeps it well-formed when the transform flips an axis.
                    result = RectangleF.FromLTRB(Math.Min(boundingBoxPoints[0].X, boundingBoxPoints[1].X),
                        Math.Min(boundingBoxPoints[0].Y, boundingBoxPoints[1].Y),
                        Math.Max(boundingBoxPoints[0].X, boundingBoxPoints[1].X),
                        Math.Max(boundingBoxPoints[0].Y, boundingBoxPoints[1].Y));
                }
            }


            // A NaN in any of the four fields makes the product NaN, and an infinite field or an
            // overflowing product makes it infinite; either case returns an empty box.
            if (float.IsNaN(result.X * result.Y * result.Width * result.Height) || float.IsInfinity(result.X * result.Y * result.Width * result.Height))
                return RectangleF.Empty;
            return result;
        }

        public void SuspendUndoChanges()
        {
            ++undoSuspensionCounter;
            // Each suspend clears the pending flag, so only edits made after the latest suspend
            // count.
            pendingUndoableChange = false;
        }

        public void ResumeUndoChanges(bool pushLastChange)
        {
            --undoSuspensionCounter;
            if (undoSuspensionCounter <= 0)
            {
                undoSuspensionCounter = 0;
                // On the outermost resume, edits made while suspended are merged into a single
                // Change step if pushLastChange is true; otherwise they are dropped.
                if (pushLastChange && pendingUndoableChange)
                    PushUndoableChange();
                pendingUndoableChange = false;
                OnCanUndoRedoChange();
            }
        }

        public bool CanUndo
        {
            // Undo is offered only while the coordinate system is calculated, which is also when
            // shapes are visible.
            get { return undoSteps.Count > 0 && Display.CoordinateSystem.Calculated; }
        }

        public bool CanRedo
        {
            get { return redoSteps.Count > 0 && Display.CoordinateSystem.Calculated; }
        }

        private bool IsUndoChangesSuspended
        {
            get { return undoSuspensionCounter > 0; }
        }

        public void PushUndoableChange(object undoStepState)
        {
            // While suspended, an explicit step is dropped rather than queued; only the
            // parameterless overload marks a change as pending. Any new step clears the redo
            // history.
            if (!IsUndoChangesSuspended)
            {
                undoSteps.Add(undoStepState);
                var limit = MaxUndoStackSize;
                if (undoSteps.Count > limit)
                    undoSteps.RemoveAt(0);
                redoSteps.Clear();
                OnCanUndoRedoChange();
            }
        }

        public void PushUndoableChange()
        {
            // Changes made by Undo or Redo themselves must not become new history entries.
            if (isInUndoRedoOperation)
                return;

            if (!IsUndoChangesSuspended)
            {
                PushUndoableChange(new ShapeUndoStep(
                    selectedShapesUndoState.Shapes,
                    selectedShapesUndoState.Shapes.Select(shape => selectedShapesUndoState.Shapes.IndexOf(shape)).ToList(),
                    selectedShapesUndoState.Data));
                // Re-exports the selected shapes so the snapshot holds the state after this
                // change, ready to be the "before" state of the next one.
                UpdateSelectionUndoState();
            }
            else
                pendingUndoableChange = true;
        }

        private void UpdateSelectionUndoState()
        {
            // Replaces the snapshot entries with fresh exports rather than editing them, so steps
            // already pushed keep their own data.
            for (int i = 0; i < selectedShapesUndoState.Shapes.Count && i < selectedShapesUndoState.Data.Count; ++i)
                selectedShapesUndoState.Data[i] = selectedShapesUndoState.Shapes[i].Export();
        }

        /// <summary>
        /// Swaps each shape's current state with the stored one, so the same step can be applied
        /// again for the other direction. Example: Data holds A and the shape holds B; afterwards
        /// the shape holds A and Data holds B.
        /// </summary>
        private void RevertShapesModification(ref ShapeUndoStep step)
        {
            var oldData = new List<Garmetra.Data>(step.Data.Count);
            for (int i = 0; i < step.Shapes.Count && i < step.Data.Count; i++)
            {
                oldData.Add(step.Shapes[i].Export());
                step.Shapes[i].Import(step.Data[i]);
                step.Data[i] = oldData[i];
            }
            UpdateSelectionUndoState();
        }

        public void Undo()
        {
            // Shape-set events raised by the removes and inserts below are gathered and raised
            // together by the resume at the end.
            SuspendShapeSetEvents();

            if (undoSteps.Count > 0)
            {
                isInUndoRedoOperation = true;

                // The newest step is taken from the end of the list.
                var step = undoSteps.Last();
                undoSteps.Remove(step);
                if (step is ShapeUndoStep)
                {
                    var shapeStep = step as ShapeUndoStep;
                    switch (shapeStep.Command)
                    {
                        case ShapeCommand.Add:
                            foreach (var shape in shapeStep.Shapes)
                                RemoveShape(shape, false);
                            break;
                        case ShapeCommand.Remove:
                            // Shapes are put back at their recorded positions in recorded order,
                            // so lower positions must come first for the original order to be
                            // restored.
                            for (int i = 0; i < shapeStep.Shapes.Count; ++i)
                                InsertShape(shapeStep.Shapes[i], shapeStep.Indexes[i], false);
                            break;
                        case ShapeCommand.Change:
                            RevertShapesModification(ref shapeStep);
                            break;
                    }
                }
                else if (step is ShapeReplacedUndoStep)
                {
                    var replacedStep = step as ShapeReplacedUndoStep;
                    var tempShape = shapes[replacedStep.Index];
                    ReplaceShape(replacedStep.ReplacedShape, replacedStep.Index, false);
                    // The shape that was just taken out is stored in the step, so Redo can swap it
                    // back in.
                    replacedStep.ReplacedShape = tempShape;                    
                }
                redoSteps.Push(step);
            }
            // Also clears isInUndoRedoOperation, which is set above, before any shape change.
            OnCanUndoRedoChange();

            ResumeShapeSetEvents(true);
        }

        public void Redo()
        {
            SuspendShapeSetEvents();
            if (redoSteps.Count > 0)
            {
                isInUndoRedoOperation = true;

                var step = redoSteps.Pop();
                if (step is ShapeUndoStep)
                {
                    var shapeStep = step as ShapeUndoStep;
                    switch (shapeStep.Command)
                    {
                        case ShapeCommand.Add:
                            for (int i = 0; i < shapeStep.Shapes.Count; ++i)
                                InsertShape(shapeStep.Shapes[i], shapeStep.Indexes[i], false);
                            break;
                        case ShapeCommand.Remove:
                            foreach (var shape in shapeStep.Shapes)
                                RemoveShape(shape, false);
                            break;
                        case ShapeCommand.Change:
                            RevertShapesModification(ref shapeStep);
                            break;
                    }
                }
                else if (step is ShapeReplacedUndoStep)
                {
                    var replacedStep = step as ShapeReplacedUndoStep;
                    var tempShape = shapes[replacedStep.Index];
                    ReplaceShape(replacedStep.ReplacedShape, replacedStep.Index, false);
                    replacedStep.ReplacedShape = tempShape;                    
                }                
                // The step is added directly rather than through PushUndoableChange, so the
                // remaining redo steps are kept and the size limit is not applied here.
                undoSteps.Add(step);
            }
            OnCanUndoRedoChange();

            ResumeShapeSetEvents(true);
        }

        public void ResetUndo()
        {
            // Only the history is cleared; the shapes and the selection snapshot stay as they are.
            undoSteps.Clear();
            redoSteps.Clear();
            OnCanUndoRedoChange();
        }

        private void OnCanUndoRedoChange()
        {
            if (CanUndoChanged != null)
                CanUndoChanged(this, EventArgs.Empty);
            if (CanRedoChanged != null)
                CanRedoChanged(this, EventArgs.Empty);
            // Clearing the flag here ends the replay guard that Undo and Redo set, and it ends it
            // in every other path that calls this method as well.
            isInUndoRedoOperation = false;
        }
    }
}

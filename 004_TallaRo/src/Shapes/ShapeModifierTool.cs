/*
 * Implements a selection and editing tool that turns mouse and key events on a display into
 * changes to shapes held by a ShapesManager. Each mouse position is converted to shape space and
 * checked first against the grips of a set of IShapeModifier objects, then against shapes. The
 * result decides whether a press drags a controller, moves shapes, toggles selection or starts a
 * rubber-band rectangle. At most one modifier is current; it receives every mouse event, paints,
 * and supplies tool-strip and context-menu items. Handlers for the manager's selection and
 * shape-set events keep each modifier's Shape matched to the single selected shape. A left press
 * suspends undo changes and a left release resumes them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data;
using TallaRo.Data.Dialogs;
using TallaRo.Data.Dialogs.Tools;

namespace TallaRo.Shapes
{
    /// <summary>
    /// Basic shapes modifying tool.
    /// </summary>
    public class ShapeModifierTool : ITool, IDisposable
    {
        /// <summary>
        /// Set by OnMouseDown and cleared by OnMouseUp. Left-button moves only drag while it is
        /// set, and a release with no recorded press returns early.
        /// </summary>
        protected bool hasMouseBeenDown;
        /// <summary>
        /// Set when the current modifier handles a double click, so the release that follows skips
        /// range selection and click handling; OnMouseUp clears it again.
        /// </summary>
        private bool isDoubleClick;

        /// <summary>
        /// Copied from the constructor argument into a HashSet, so duplicates collapse. "First"
        /// lookups below follow the set's enumeration order.
        /// </summary>
        private HashSet<IShapeModifier> modifiers;
        /// <summary>
        /// The one modifier that gets mouse, paint, tool-strip and context-menu calls. It is null
        /// when no shape is selected or several are selected.
        /// </summary>
        private IShapeModifier currentModifier;

        /// <summary>
        /// Backing field for Cursor; set it through the property so CursorChanged is raised.
        /// </summary>
        private Cursor cursor;

        protected ShapesManager shapesManager;
        /// <summary>
        /// Converts view (control) coordinates to shape space for every hit test.
        /// </summary>
        protected IDisplay display;

        // Used while moving shapes:
        private PointF mouseDownShapePoint;
        /// <summary>
        /// View-space press location. It is the fixed corner of the rubber band and the reference
        /// for the click-distance test on release. mouseDownShapePoint is its shape-space
        /// counterpart, but drags advance it so each move applies only the new delta.
        /// </summary>
        private PointF mouseDownViewPoint;
        /// <summary>
        /// Allows CurrentModifier.Click on release. It stays true only when the press hit a
        /// modifier grip and was not turned into a Ctrl toggle. A selection change also clears it.
        /// </summary>
        private bool allowModifierAction;
        /// <summary>
        /// True when the press landed on a visible, unfrozen shape. A drag with no active
        /// controller moves the current modifier's shape only in that case.
        /// </summary>
        private bool isShapeClicked;

        // Used while making multi-shape selection:
        private bool rangeSelecting;
        /// <summary>
        /// Rubber-band rectangle in view coordinates, kept normalized by UpdateSelectionRect. It is
        /// RectangleF.Empty whenever no range selection is in progress.
        /// </summary>
        private RectangleF selectionRect;

        private string status;

        /// <summary>
        /// True when tool is supposed to select multiple shapes.
        /// </summary>
        public virtual bool MultipleSelect
        {
            // Always true in this class. When an override returns false, a left press never starts
            // a rubber band and OnMouseDown returns false.
            get
            {
                return true;
            }
        }

        #region ITool Members

        /// <summary>
        /// The tool adds no controls of its own, which is also why GetControlTip returns an empty
        /// string.
        /// </summary>
        public IList<Control> Controls
        {
            get { return null; }
        }

        public System.Windows.Forms.Cursor Cursor
        {
            get
            {
                return cursor;
            }
            protected set
            {
                // CursorChanged is raised only on a real change, so repeated hover moves over the
                // same area cause no extra notifications.
                if (cursor != value)
                {
                    cursor = value;
                    OnCursorChanged();
                }
            }
        }
        
        /// <summary>
        /// Cursor shown when the mouse is over neither a grip nor a shape.
        /// </summary>
        public virtual Cursor DefaultCursor
        {
            get { return Cursors.Arrow; }
        }

        public IEnumerable<ToolStripItem> ToolStripItems
        {
            // Because this is an iterator, the items are rebuilt from the current modifier each
            // time the result is enumerated. A separator comes first only if the modifier yields
            // at least one item. With no current modifier the sequence is empty.
            get
            {
                if (CurrentModifier != null)
                {
                    bool separated = false;

                    foreach (ToolStripItem item in CurrentModifier.GetToolStripItems())
                    {
                        if (!separated)
                        {
                            yield return new ToolStripSeparator();
                            separated = true;
                        }

                        yield return item;
                    }
                }
            }
        }

        public string Status
        {
            get
            {
                return status;
            }
            private set
            {
                // StatusChanged is raised only when the text differs; the selection handler sets
                // it on every selection change.
                if (status != value)
                {
                    status = value;
                    OnStatusChanged();
                }
            }
        }

        public string Description
        {
            get
            {
                // Text is passed through Translator.Tr before it is returned.
                return Translator.Tr("Selection: Selects and edits shapes.");
            }
        }
        #endregion

        internal IShapeModifier CurrentModifier
        {
            get
            {
                return currentModifier;
            }

            set
            {
                // Assigning the same modifier again does nothing.
                if (currentModifier != value)
                {
                    if (currentModifier != null)
                    {
                        // The outgoing modifier is detached from its shape, so only the current
                        // one keeps editing handles on a shape.
                        currentModifier.Shape = null;
                    }

                    currentModifier = value;
                    // Tool-strip items come from the current modifier, so listeners must fetch
                    // them again.
                    OnToolStripItemsChanged();
                }
            }
        }

        internal IShapeModifier FirstModifier
        {
            get
            {
                // Enumerable.First throws InvalidOperationException if the tool was built with no
                // modifiers.
                return modifiers.First();
            }
        }

        /// <summary>
        /// Wraps the single modifier in a one-element array and delegates to the collection
        /// constructor.
        /// </summary>
        public ShapeModifierTool(IDisplay display, ShapesManager shapesManager, IShapeModifier modifier)
            : this(display, shapesManager, new[] { modifier })
        {
        }

        public ShapeModifierTool(IDisplay display, ShapesManager shapesManager, ICollection<IShapeModifier> supportedModifiers)
        {
            this.display = display;
            this.shapesManager = shapesManager;

            // From here on, any selection or shape-set change in the manager re-aligns the
            // modifiers.
            shapesManager.ShapeSetChanged += shapesManager_ShapeSetChanged;
            shapesManager.SelectionChanged += shapesManager_SelectionChanged;

            modifiers = new HashSet<IShapeModifier>(supportedModifiers);
            foreach (IShapeModifier modifier in modifiers)
            {
                // Lets a modifier ask the tool to remove the shape it is editing.
                modifier.ShapeDestroyed += modifier_ShapeDestroyed;
            }
        }

        private void modifier_ShapeDestroyed(object sender, EventArgs e)
        {
             // Removes the shape held by the reporting modifier; nothing happens when that
             // modifier holds no shape.
             var shape = (sender as IShapeModifier).Shape;
            if(shape != null)
                shapesManager.RemoveShape(shape);

        }

        private void shapesManager_SelectionChanged(object sender, EventArgs e)
        {
            IShape selectedShape = null;
            // A current modifier exists only for an exactly single selection.
            // FindShapeSupportingModifier keeps the existing modifier if it still supports the
            // shape.
            if (shapesManager.SelectedShapes.Count() == 1)
            {
                selectedShape = shapesManager.SelectedShapes.First();
                CurrentModifier = FindShapeSupportingModifier(selectedShape);
            }
            else
                CurrentModifier = null;

            // Runs after the CurrentModifier setter may have cleared the old modifier's Shape.
            // Every modifier is then given the selected shape if it supports it, otherwise null;
            // with zero or many selected, SupportsShape is asked about null.
            foreach (IShapeModifier modifier in modifiers)
            {
                if (modifier.SupportsShape(selectedShape))
                    modifier.Shape = selectedShape;
                else
                    modifier.Shape = null;
            }

            // A selection change cancels any pending modifier click from the current press.
            allowModifierAction = false;

            // Status text follows the selection count. For example, three selected shapes show the
            // Ctrl-click and drag hint, and the current modifier is null.
            switch (shapesManager.SelectedShapes.Count())
            {
                case 0:
                    Status = Translator.Tr("Click any shape to select or draw selection rectangle to select multiple shapes.");
                    break;
                case 1:
                    Status = Translator.Tr("Move shape controllers to modify the shape.");
                    break;
                default:
                    Status = Translator.Tr("Click with Ctrl to select/deselect shapes. Drag to move selection.");
                    break;
            }
        }

        private void shapesManager_ShapeSetChanged(object sender, EventArgs e)
        {
            // Mirrors the selection handler but assigns shapes before choosing the current
            // modifier, and leaves Status unchanged. With zero or several selected,
            // FindShapeSupportingModifier is called with null.
            IShape selectedShape = (shapesManager.SelectedShapes.Count() == 1 ? shapesManager.SelectedShapes.First() : null);

            foreach (IShapeModifier modifier in modifiers)
            {
                if (modifier.SupportsShape(selectedShape))
                    modifier.Shape = selectedShape;
                else
                    modifier.Shape = null;
            }

            CurrentModifier = FindShapeSupportingModifier(selectedShape);
        }

        /// <summary>
        /// No tooltips are kept, so there is nothing to reset.
        /// </summary>
        public void ResetToolTip()
        {
        }

        public string GetControlTip(Component control)
        {
            return string.Empty;
        }

        protected IShapeModifier GetModifierAtLocation(PointF location)
        {
            // Returns the first modifier, in set order, whose grip contains the shape-space point,
            // or null. It behaves the same as FindHoveredModifier.
            return modifiers.FirstOrDefault(m => m.ContainsPoint(location));
        }

        private IEnumerable<IShape> GetShapesInRect(RectangleF rect)
        {
            // Null, hidden and frozen shapes are never returned, matching the filter used by the
            // hover tests.
            return shapesManager.Shapes.Where(s => s != null && !s.Hidden && !s.Frozen && s.IsInRect(rect));
        }

        private IShapeModifier FindShapeSupportingModifier(IShape shape)
        {
            // Prefers the current modifier, so a shape that several modifiers support does not
            // switch modifiers and does not raise ToolStripItemsChanged needlessly.
            if (CurrentModifier != null && CurrentModifier.SupportsShape(shape))
                return CurrentModifier;

            // Otherwise returns the first supporting modifier in set order, or null.
            return modifiers.FirstOrDefault(m => m.SupportsShape(shape));
        }

        /// <summary>
        /// Checks if there is a shape at given location in the shape space.
        /// Returns the found shape or null.
        /// </summary>
        /// <param name="point">Location in a shape space.</param>
        /// <returns></returns>
        protected IShape FindHoveredShape(PointF point)
        {
            Func<IShape, bool> func = delegate(IShape s)
            {
                return (s != null && !s.Hidden && !s.Frozen && s.ContainsPoint(point));
            };

            // Selected shapes are searched first, so a selected shape under an unselected one
            // still wins. Within each sequence the last match is taken.
            return shapesManager.SelectedShapes.LastOrDefault(func) ?? shapesManager.Shapes.LastOrDefault(func);
        }

        /// <summary>
        /// Returns an array of shapes that are under cursor.
        /// </summary>
        /// <param name="point">Location in the shape space.</param>
        protected IShape[] FindShapesUnderCursor(PointF point)
        {
            Func<IShape, bool> func = delegate(IShape s)
            {
                return s != null && !s.Hidden && !s.Frozen && s.ContainsPoint(point);
            };

            // Returns every matching shape in the manager's order; the array is empty when none
            // match.
            return shapesManager.Shapes.Where(func).ToArray();
        }

        /// <summary>
        /// Returns modifier that contains specified point in its grip.
        /// </summary>
        /// <param name="point">Point in shape space.</param>
        /// <returns></returns>
        protected IShapeModifier FindHoveredModifier(PointF point)
        {
            return modifiers.FirstOrDefault(m => m.ContainsPoint(point));
        }

        /// <summary>
        /// Updates range select rectangle. Keeps correct left top and right bottom corners.
        /// </summary>
        /// <param name="point1">First point</param>
        /// <param name="point2">Second point</param>
        private void UpdateSelectionRect(PointF point1, PointF point2)
        {
            // Outside a range selection the rectangle is reset to Empty. Example: points (50,40)
            // and (10,80) give left 10, top 40, right 50, bottom 80.
            if (rangeSelecting)
                selectionRect = RectangleF.FromLTRB(Math.Min(point1.X, point2.X), Math.Min(point1.Y, point2.Y),
                    Math.Max(point1.X, point2.X), Math.Max(point1.Y, point2.Y));
            else
                selectionRect = RectangleF.Empty;
        }

        #region IAVTool methods

        /// <summary>
        /// Occurs when mouse is pressed.
        /// </summary>
        /// <param name="e"></param>
        /// <returns><c>true</c> if the event is handled.</returns>
        public virtual bool OnMouseDown(MouseEventArgs e)
        {
            // The current modifier sees every press, for any button, before selection logic may
            // replace it.
            if (CurrentModifier != null)
                CurrentModifier.MouseDown(e);

            isShapeClicked = false;

            hasMouseBeenDown = true;
            isDoubleClick = false;

            if (e.Button == MouseButtons.Left)
            {
                // Resumed by the matching left release in OnMouseUp.
                shapesManager.SuspendUndoChanges();

                // The rubber band starts out enabled here; hitting a grip or a shape below turns
                // it off.
                rangeSelecting = MultipleSelect;
                allowModifierAction = true;

                PointF shapeSpacePoint = display.ViewToShapeSpace(e.Location);

                IShape shapeClicked = FindHoveredShape(shapeSpacePoint);
                isShapeClicked = (shapeClicked != null);

                // A modifier grip takes priority over a shape body at the same point.
                IShapeModifier modifierUnderMouse = modifiers.FirstOrDefault(m => m.ContainsPoint(shapeSpacePoint));
                if (modifierUnderMouse != null)
                {
                    // If mouse is pressed above an controller for a shape, new become current:
                    CurrentModifier = modifierUnderMouse;

                    // -1 means the press hit the grip area but no single controller.
                    CurrentModifier.CurrentControllerIndex = CurrentModifier.GetControllerIndexAtLocation(shapeSpacePoint);
                    rangeSelecting = false;

                    // If no controller is hit and only Ctrl is pressed, toggle selection instead of modifying:
                    if (CurrentModifier.CurrentControllerIndex == -1
                            && Control.ModifierKeys == Keys.Control)
                    {
                        // -1 means no shape is locked; while one is locked, Ctrl-clicks do not
                        // change the selection.
                        if (shapesManager.LockedShapeIndex == -1)
                        {
                            // selecting shape (if is already selected - deselects it)
                            shapeClicked.Selected = !shapeClicked.Selected;
                                
                        }
                        rangeSelecting = false;
                        allowModifierAction = false;
                    }
                }
                else
                {
                    // The press missed every grip. A shape hit selects it; an empty-area hit
                    // leaves rangeSelecting on for the rubber band.
                    if (shapeClicked != null)
                    {
                        // if mouse is pressed above some shape, select it and clear shapesManager.SelectedShapes list...
                        if (Control.ModifierKeys == Keys.Control)
                        {
                            // selecting shape (if is already selected - deselects it)
                            if (shapesManager.LockedShapeIndex == -1)
                            {
                                shapeClicked.Selected = !shapeClicked.Selected;
                            }
                            rangeSelecting = false;
                            allowModifierAction = false;
                        }
                        else if (!shapeClicked.Selected)
                        {
                            // The clicked shape is attached to a modifier before it is selected,
                            // so the drag that follows can move it at once.
                            if (CurrentModifier != null && CurrentModifier.SupportsShape(shapeClicked))
                                CurrentModifier.Shape = shapeClicked;
                            else
                            {
                                CurrentModifier = FindShapeSupportingModifier(shapeClicked);
                                if(CurrentModifier != null)
                                    CurrentModifier.Shape = shapeClicked;
                            }

                            if (shapesManager.LockedShapeIndex == -1)
                            {
                                // Suspending selection events around the clear-and-select keeps
                                // the empty selection in between from being reported on its own.
                                shapesManager.SuspendSelectionEvents();
                                shapesManager.ClearSelection();
                                shapeClicked.Selected = true;
                                shapesManager.ResumeSelectionEvents(true);
                            }
                        }
                        else
                        {
                            // An already selected shape was hit, so no controller is active. A
                            // drag then moves the shape, or the whole selection, instead of
                            // reshaping.
                            if (CurrentModifier != null)
                                CurrentModifier.CurrentControllerIndex = -1;
                        }
                        rangeSelecting = false;
                    }

                    // A locked shape can be moved with the pointer but never reshaped by a
                    // controller.
                    if (shapesManager.LockedShapeIndex != -1 && CurrentModifier != null)
                    {
                        // locked shape: no controller is active
                        CurrentModifier.CurrentControllerIndex = -1;
                    }

                    // Only a press on a grip may lead to a modifier click on release.
                    allowModifierAction = false;
                }

                // Both spaces are recorded: shape space for move deltas, view space for the rubber
                // band and the click-distance test.
                mouseDownShapePoint = shapeSpacePoint;
                mouseDownViewPoint = e.Location;

                if (MultipleSelect)
                {
                    // The rectangle starts at zero size, which Draw skips until the mouse moves.
                    UpdateSelectionRect(e.Location, e.Location);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Occurs when mouse is moved.
        /// </summary>
        /// <param name="e"></param>
        /// <returns><c>true</c> if the event is handled.</returns>
        public virtual bool OnMouseMove(MouseEventArgs e)
        {
            // The current modifier sees every move, including hover moves with no button pressed.
            if (CurrentModifier != null)
                CurrentModifier.MouseMove(e);

            if (e.Button == MouseButtons.Left && hasMouseBeenDown)
            {
                if (rangeSelecting)
                {
                    // The rubber band stretches from the fixed press point to the cursor, both in
                    // view coordinates.
                    UpdateSelectionRect(mouseDownViewPoint, e.Location);
                    return true;
                }
                else if (CurrentModifier != null)
                {
                    // there is a current modifier:
                    PointF shapeSpacePoint = display.ViewToShapeSpace(e.Location);
                    PointF shapeMoveVector = PointF.Empty;
                    // An active controller is set to the absolute shape-space point rather than
                    // moved by a delta.
                    if (CurrentModifier.CurrentControllerIndex != -1)
                    {
                        CurrentModifier.SetCurrentController(shapeSpacePoint);
                        mouseDownShapePoint = shapeSpacePoint;
                    }
                    else if (isShapeClicked)
                    {
                        // Move receives the offset since the last applied position and returns
                        // what it actually applied. Example: anchor (10,10), cursor (15,12) gives
                        // (5,2); if (5,0) comes back, the anchor becomes (15,10), so the unapplied
                        // Y part carries over to the next move.
                        shapeMoveVector = CurrentModifier.Move(
                            new PointF(shapeSpacePoint.X - mouseDownShapePoint.X,
                                       shapeSpacePoint.Y - mouseDownShapePoint.Y));

                        if (!shapeMoveVector.IsEmpty)
                        {
                            mouseDownShapePoint = new PointF(mouseDownShapePoint.X + shapeMoveVector.X,
                                                             mouseDownShapePoint.Y + shapeMoveVector.Y);
                        }
                    }

                    return true;
                }
                else if (shapesManager.SelectedShapes.Any())
                {
                    PointF shapeSpacePoint = display.ViewToShapeSpace(e.Location);
                    PointF shapeMoveVector = PointF.Empty;
                    IShapeModifier modifier
                        = FindShapeSupportingModifier(shapesManager.SelectedShapes.First());

                    if (modifier != null)
                    {
                        foreach (IShape shape in shapesManager.SelectedShapes)
                        {
                            shapeMoveVector = modifier.Move(shape, new PointF(shapeSpacePoint.X - mouseDownShapePoint.X,
                                   shapeSpacePoint.Y - mouseDownShapePoint.Y));
                        }
                    }

                    // Only the last shape's applied vector advances the anchor.
                    if (!shapeMoveVector.IsEmpty)
                    {
                        mouseDownShapePoint = new PointF(mouseDownShapePoint.X + shapeMoveVector.X,
                                                         mouseDownShapePoint.Y + shapeMoveVector.Y);
                    }
                }
            }
            else if (e.Button == MouseButtons.None)
            {
                // Hover with no button pressed only updates the cursor: grip cursor first, then
                // SizeAll over a shape, else DefaultCursor.
                PointF shapeSpacePoint = display.ViewToShapeSpace(e.Location);
                IShapeModifier modifierUnderMouse = GetModifierAtLocation(shapeSpacePoint);
                if (modifierUnderMouse != null)
                {
                    Cursor = modifierUnderMouse.GetCursorAt(display.ViewToShapeSpace(e.Location));
                }
                else if (FindHoveredShape(shapeSpacePoint) != null)
                {
                    Cursor = Cursors.SizeAll;
                }
                else
                {
                    Cursor = DefaultCursor;
                }
            }

            return false;
        }

        /// <summary>
        /// Occurs when mouse is released.
        /// </summary>
        /// <param name="e"></param>
        /// <returns><c>true</c> if the event is handled.</returns>
        public virtual bool OnMouseUp(MouseEventArgs e)
        {
            if (CurrentModifier != null)
                CurrentModifier.MouseUp(e);

            // A release with no recorded press returns before undo changes are resumed.
            if (!hasMouseBeenDown)
                return true;

            hasMouseBeenDown = false;

            if (e.Button == MouseButtons.Left)
            {
                PointF shapeSpacePoint = display.ViewToShapeSpace(e.Location);

                // A release that ends a handled double click changes no selection.
                if (!isDoubleClick)
                {
                    if (rangeSelecting)
                    {
                        // Corners are truncated to whole pixels and converted, so the current
                        // modifier can test the rectangle in shape space.
                        PointF point1 = display.ViewToShapeSpace(new System.Drawing.Point((int)selectionRect.Left, (int)selectionRect.Top));
                        PointF point2 = display.ViewToShapeSpace(new System.Drawing.Point((int)selectionRect.Right, (int)selectionRect.Bottom));

                        RectangleF shapeSelectionRect = RectangleF.FromLTRB(point1.X, point1.Y, point2.X, point2.Y);

                        // If the current modifier consumes the rectangle, for example to pick its
                        // own controllers, the manager's selection is left as it is.
                        if (CurrentModifier == null || !CurrentModifier.Select(shapeSelectionRect))
                        {
                            if(shapesManager.LockedShapeIndex == -1)
                            {
                                List<IShape> selectedShapes = new List<IShape>(GetShapesInRect(selectionRect));
                                // With more than one hit, the modifier is dropped. Ctrl, tested
                                // here as a flag so Ctrl with other keys also counts, adds to the
                                // existing selection instead of replacing it.
                                if (selectedShapes.Count > 1)
                                {
                                    CurrentModifier = null;

                                    shapesManager.SuspendSelectionEvents();
                                    if ((Control.ModifierKeys & Keys.Control) == 0)
                                        shapesManager.ClearSelection();

                                    foreach (IShape shape in selectedShapes)
                                    {
                                        shape.Selected = true;
                                    }
                                    shapesManager.ResumeSelectionEvents(true);
                                }
                                else if (selectedShapes.Count == 1)
                                {
                                    // A single hit always replaces the selection, even with Ctrl,
                                    // and attaches a modifier so the shape can be edited at once.
                                    shapesManager.SuspendSelectionEvents();
                                    shapesManager.ClearSelection();
                                    selectedShapes.First().Selected = true;
                                    if(CurrentModifier == null)
                                        CurrentModifier = FindShapeSupportingModifier(selectedShapes.First());
                                    if (CurrentModifier != null)
                                        CurrentModifier.Shape = selectedShapes.First();
                                    shapesManager.ResumeSelectionEvents(true);
                                }
                                else
                                {
                                    // Nothing in the rectangle clears the selection.
                                    shapesManager.ClearSelection();
                                    CurrentModifier = null;
                                }
                            }
                        }

                        rangeSelecting = false;
                        selectionRect = RectangleF.Empty;
                    }
                    else if (shapesManager.SelectedShapes.Count() <= 1 && allowModifierAction)
                    {
                        // Click gets the view location. If nothing consumes it and the pointer
                        // moved less than 2 px, for example (100,100) to (101,101) at about 1.41
                        // px, releasing away from any grip drops the current modifier.
                        bool clicked = CurrentModifier != null && CurrentModifier.Click(e.Location);
                        if (!clicked && Geometry.PointToPointDistance(e.Location, mouseDownViewPoint) < 2)
                        {
                            IShapeModifier modifier = GetModifierAtLocation(shapeSpacePoint);
                            if (modifier == null)
                                CurrentModifier = null;
                        }
                    }
                }

                // Pairs with SuspendUndoChanges from the left press.
                shapesManager.ResumeUndoChanges(true);

                isDoubleClick = false;

                return true;
            }
            else
            {
                isDoubleClick = false;
                return false;
            }
        }

        /// <summary>
        /// Occurs when mouse is double clicked.
        /// </summary>
        /// <param name="e"></param>
        /// <returns><c>true</c> if the event is handled.</returns>
        public virtual bool OnMouseDoubleClick(MouseEventArgs e)
        {
            if (CurrentModifier != null)
            {
                // The modifier handles the double click; the flag stops the release that follows
                // from being treated as a selection click.
                CurrentModifier.MouseDoubleClick(e);
                isDoubleClick = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Occurs when mouse wheel is scrolled above the viewControl.
        /// </summary>
        /// <param name="e"></param>
        /// <returns><c>true</c> if the event is handled.</returns>
        public virtual bool OnMouseWheel(MouseEventArgs e)
        {
            // Not supported
            return false;
        }

        public virtual void OnKeyDown(KeyEventArgs e)
        {
            // KeyData must match exactly, so Shift+Delete or Ctrl+Shift+A do nothing.
            switch (e.KeyData)
            {
                case Keys.Delete:
                    shapesManager.RemoveShapes(shapesManager.SelectedShapes);
                    break;

                case Keys.A | Keys.Control:
                    shapesManager.SelectAll();
                    break;
            }
        }

        public virtual void OnKeyUp(KeyEventArgs e)
        {
            // Not supported.
        }
        #endregion

        public void Draw(Graphics graphics)
        {
            if (CurrentModifier != null)
            {
                // The modifier paints with the clip bounds rounded to whole pixels.
                CurrentModifier.Paint(new PaintEventArgs(graphics, System.Drawing.Rectangle.Round(graphics.ClipBounds)));
            }

            // Draws range select rectangle:
            if (rangeSelecting)
            {
                if (!selectionRect.Size.IsEmpty)
                {
                    // selectionRect is in view coordinates, so the transform is reset for the
                    // rectangle and the caller's graphics state is restored afterwards.
                    System.Drawing.Drawing2D.GraphicsState gstate = graphics.Save();

                    graphics.ResetTransform();
                    graphics.DrawRectangle(Pens.AliceBlue, System.Drawing.Rectangle.Round(selectionRect));

                    graphics.Restore(gstate);
                }
            }
        }

        /// <summary>
        /// Returns the enumerable collection of items which should be included in the Context Menu
        /// </summary>
        /// <param name="location">Location of mouse when Context Menu is opening.</param>
        public virtual IEnumerable<ToolStripItem> GetContextMenuItems(System.Drawing.Point location)
        {
            // Because this is an iterator, the list is built only when the result is first
            // enumerated, using the state current at that moment.
            List<ToolStripItem> items = new List<ToolStripItem>();

            bool addSelectAllItem = true;

            if (CurrentModifier == null)
            {
                if (shapesManager.SelectedShapes.Any())
                {
                    items.Add(new ToolStripMenuItem(Translator.Tr("Remove Selected Shapes"), null, delegate
                    {
                        shapesManager.RemoveShapes(shapesManager.SelectedShapes);
                    })
                    { Tag = "ShapeModifierTool" });
                }
            }
            else
            {
                // The current modifier supplies its own items and decides through the out flag
                // whether Select All is added.
                items.AddRange(CurrentModifier.GetContextMenuItems(display.ViewToShapeSpace(location), out addSelectAllItem));
            }

            if (addSelectAllItem)
            {
                // Select All is always placed first. It is enabled only when shapes exist and the
                // display's coordinate system is calculated.
                items.Insert(0, new ToolStripMenuItem(Translator.Tr("Select All"), null, delegate
                {
                    shapesManager.SelectAll();
                    shapesManager.Display.Invalidate();
                })
                { Tag = "ShapeModifierTool", Enabled = shapesManager.Shapes.Count() > 0 && display.CoordinateSystem.Calculated, ShowShortcutKeys = true, ShortcutKeys = Keys.A | Keys.Control });
            }

            foreach (var item in items)
                yield return item;
        }

        public void Reset()
        {
        }
        /// <summary>
        /// Reset runs before Activated is raised, so listeners see the tool in its reset state.
        /// </summary>
        public void Activate()
        {
            Reset();
            OnActivated();
        }

        public void Deactivate()
        {
            OnDeactivated();
        }

        public event EventHandler Activated;

        public event EventHandler Deactivated;

        public event EventHandler StatusChanged;

        public event EventHandler CursorChanged;

        public event EventHandler ControlSetChanged;

        public event EventHandler ToolStripItemsChanged;

        /// <summary>
        /// Each On method raises its event only when it has subscribers.
        /// </summary>
        protected virtual void OnActivated()
        {
            if (Activated != null)
            {
                Activated(this, EventArgs.Empty);
            }
        }

        protected virtual void OnDeactivated()
        {
            if (Deactivated != null)
            {
                Deactivated(this, EventArgs.Empty);
            }
        }

        protected virtual void OnStatusChanged()
        {
            if (StatusChanged != null)
            {
                StatusChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnCursorChanged()
        {
            if (CursorChanged != null)
            {
                CursorChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnControlSetChanged()
        {
            if (ControlSetChanged != null)
            {
                ControlSetChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnToolStripItemsChanged()
        {
            if (ToolStripItemsChanged != null)
            {
                ToolStripItemsChanged(this, EventArgs.Empty);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Guards against running the disposal twice, whether it comes from Dispose or from the
        /// finalizer.
        /// </summary>
        private bool disposed = false;

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Only modifiers that implement IDisposable are disposed; the shape manager's
                // event subscriptions are left in place.
                foreach (IShapeModifier m in modifiers)
                    if (m is IDisposable)
                        (m as IDisposable).Dispose();

                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose, the finalizer no longer needs to run.
            GC.SuppressFinalize(this);
        }

        ~ShapeModifierTool()
        {
            // The finalizer takes the same path, since the disposing argument is not checked.
            Dispose(false);
        }

        #endregion
    }
}

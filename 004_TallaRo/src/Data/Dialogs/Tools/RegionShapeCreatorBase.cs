/*
 * Creator tools let the user draw a rectangle, ellipse or polygon as an editable shape and burn it
 * into a RegionShape. After a creator finishes a shape, it hands control to its
 * ModifierAndCreatorTool. Every later Changed event of the shape first returns the panel's current
 * layer to the region saved in buffer and then draws the shape again, so moving or resizing leaves
 * no trace of earlier positions. While a left drag is in progress, undo entries and DataChanged
 * are deferred to the release; otherwise they are raised at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Shapes;
using Garmetra;
using Rectangle = TallaRo.Shapes.Rectangle;

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.Tools
{
    internal abstract class RegionShapeCreatorBase : ShapeConfiguratorTool, ICreatorRegionBase
    {
        public event EditingToolChanged CurrentToolChanged;

        public event Action DataChanged;

        internal readonly ShapesManager Manager;
        private readonly RegionShape regionShape;

        private readonly ViewPanel panel;
        private ModifierAndCreatorTool editingTool;
        /// <summary>
        /// Set by ModifyRegion and read by ApplyChanges on left release to decide whether an undo
        /// entry and commit are due.
        /// </summary>
        private bool pendingChanges = false;
        /// <summary>
        /// True between a left press and its release on the panel; while it is set, ModifyRegion
        /// only raises RegionModified.
        /// </summary>
        private bool waitingForButton = false;

        /// <summary>
        /// The region saved before the current shape was applied; this object is reused and
        /// overwritten through AssignFrom.
        /// </summary>
        private readonly Struct buffer;
        private Bitmap restoredBitmap;

        public Color Color { get; set; }

        public ModifierAndCreatorTool EditingTool
        {
            get { return editingTool; }
            protected set { editingTool = value; }
        }
        public RegionShape RegionShape { get { return regionShape; } }
        public Struct Buffer { get { return buffer; } }

        private RegionShape Layer { get { return panel.CurrentLayer; } }
        public ViewPanel Panel { get { return panel; } }
        public bool DisableUndoActions { get; set; }

        public event EventHandler<Garmetra.Data> IntermediateDataChanged;

        protected RegionShapeCreatorBase(ViewPanel display, RegionShape regionShape, int minControllerCount, int maxControllerCount, ShapesManager manager, Func<IShape> func, string description, Struct buffer)
            : base(func, display, description, minControllerCount, maxControllerCount)
        {
            Manager = manager;
            panel = display;
            this.regionShape = regionShape;
            // These panel-level handlers bracket each left drag, so shape edits made during it are
            // gathered into one undo entry on release.
            panel.MouseDown += ResetChangesCounter;
            panel.MouseUp += ApplyChanges;
            this.buffer = buffer;
        }

        private void ApplyChanges(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            if (pendingChanges)
            {
                // One undo entry, one DataChanged and one intermediate commit per drag, however
                // many Changed events fired during it.
                PushUndoChange();
                OnDataChange();
                Panel.OnChangesCommitted(CommitSource.Intermediate);
            }
            if (restoredBitmap != null)
            {
                restoredBitmap.Dispose();
                restoredBitmap = null;
            }
            pendingChanges = false;
            waitingForButton = false;
        }

        private void ResetChangesCounter(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            pendingChanges = false;
            waitingForButton = true;
        }

        public void PushUndoChange()
        {
            panel.PushUndoableChange(new RegionModelChanged(this));
        }

        public void ImportShape(Garmetra.Data data)
        {
            // Existing shapes are removed and the editing tool is made current before the data is
            // imported, so the imported shape is edited rather than drawn anew.
            RemoveShapes();
            panel.CurrentTool = editingTool;
            editingTool.Activate();
            OnModifierToolActivated();
            // Reset is tried when no shape exists; if there is still none afterwards, the import
            // is skipped.
            if (Shape == null) Reset();
            if (Shape == null) return;
            // The Changed handler is detached during Import, so loading the data does not redraw
            // the region or push an undo entry.
            Shape.Changed -= ShapeChanged;
            Shape.Import(data);
            Shape.Changed += ShapeChanged;
            Shape.Selected = true;
            if (Shape != null) Manager.AddShape(Shape);
        }

        private void ModifyRegion()
        {
            // The layer is returned to the buffered region first, and the shape is then drawn on
            // it in its new state.
            RestoreBackground();
            Struct currentData = Shape.Export().asStruct();
            OnIntermediateDataChanged(currentData);
            ApplyToolToRegion(currentData);
            pendingChanges = true;
            // During a drag only RegionModified is raised, and the undo entry waits for
            // ApplyChanges on release; changes made with no button held are recorded immediately.
            if (waitingForButton)
            {
                OnRegionModified();
                return;
            }
            PushUndoChange();
            OnDataChange();
        }

        private void RestoreBackground()
        {
            // Union with the buffer followed by subtraction of its complement leaves the layer
            // equal to the buffered region: the layer plus B, minus everything outside B, is B.
            using (var regionBuffer = BravaRex.Garmetra.Convert.ToRegion(buffer, true))
            using (var restored = new BravaRex.Region())
            {
                BravaRexKit.AVL.RegionComplement(regionBuffer, restored);
                Layer.Union(regionBuffer);
                Layer.Difference(restored);
            }
        }

        private void StoreLastRegion()
        {
            // Snapshots the current layer into buffer as the baseline that RestoreBackground and
            // RestoreLastRegion return to.
            buffer.AssignFrom(Layer.ExportData());
        }

        private void RestoreLastRegion()
        {
            // An empty buffer (null, or a zero frame width or height) is not imported, so the
            // region keeps its current content.
            if (IsBufferEmpty()) return;
            regionShape.Import(buffer);
        }

        private bool IsBufferEmpty()
        {
            if (buffer == null)
            {
                return true;
            }
            var width = buffer["FrameWidth"].asInt().Value;
            var height = buffer["FrameHeight"].asInt().Value;
            if (width == 0 || height == 0)
            {
                return true;
            }
            return false;
        }

        public void RestoreBufferFromBuffer(Struct str)
        {
            if (str != null) buffer.AssignFrom(str);
        }

        protected void DrawPolygon(PointF[] polygonPoints)
        {
            using (var pointsPath = new BravaRex.Path(polygonPoints.Select(p => new BravaRex.Point2D(p.X, p.Y)).ToArray(), true))
            using (var newRegion = new BravaRex.Region())
            {
                // The closed polygon is rasterized within the region shape's width and height,
                // then merged according to Color.
                BravaRexKit.AVL.CreatePolygonRegion(pointsPath, regionShape.Width, regionShape.Height, newRegion);
                DrawRegion(newRegion);
            }
        }

        protected void DrawRegion(BravaRex.Region region)
        {
            // Alpha below 255 subtracts the area from the region shape, and fully opaque colors
            // add it; for example, alpha 0 erases and alpha 255 paints.
            if (Color.A < 255) regionShape.Difference(region);
            else regionShape.Union(region);
        }


        public void ImportLayer(Garmetra.Data region)
        {
            if (region != null) Layer.Import(region);
        }

        public Garmetra.Data ExportLayer()
        {
            return Layer == null ? null : Layer.ExportData();
        }

        public void SetColorAndApplyChanges(Color color)
        {
            // The new Color decides union or subtraction, so the region is first returned to the
            // buffered state and the current shape is drawn again in the new mode.
            Color = color;
            RestoreLastRegion();
            if (Shape != null) ApplyToolToRegion(Shape.Export().asStruct());
            PushUndoChange();
        }

        protected abstract void ApplyToolToRegion(Struct str);

        private void ShapeChanged(object sender, EventArgs e)
        {
            ModifyRegion();
        }

        protected override void OnDeactivated()
        {
            // Set while CurrentToolChanged is raised, so switching to the editing tool does not
            // bake and remove the shape being edited.
            if (ignoreDeactivation) return;
            if (Shape != null)
            {
                // On a real deactivation, the shape is drawn into the region, that result becomes
                // the new baseline in buffer, and the shapes are cleared.
                var currentData = Shape.Export().asStruct();
                ApplyToolToRegion(currentData);
                StoreLastRegion();
                RemoveShapes();
            }
            base.OnDeactivated();
        }

        protected override void OnFinished()
        {
            // The shape data is exported before the shapes are removed and the tool is reset, then
            // loaded back into the Shape present after Reset.
            var currentData = Shape.Export().asStruct();
            OnModifierToolActivated();
            RemoveShapes();
            Reset();
            Shape.Import(currentData);
            OnIntermediateDataChanged(currentData);
            Manager.AddShape(Shape);
            Shape.Changed += ShapeChanged;
            panel.CurrentTool = editingTool;
            // The baseline is stored before the shape is applied, so buffer holds the region
            // without the new shape and later edits can restore it.
            StoreLastRegion();
            ApplyToolToRegion(currentData);
            PushUndoChange();
            OnDataChange();
            Panel.OnChangesCommitted(CommitSource.Intermediate);
            Shape.Selected = true;
            base.OnFinished();
        }

        internal void OnEditingToolDeactivated(object sender, EventArgs e)
        {
            OnDeactivated();
        }

        private bool ignoreDeactivation;

        internal void OnModifierToolActivated()
        {
            ignoreDeactivation = true;
            try
            {
                // The finally block clears ignoreDeactivation even when a handler throws, so later
                // deactivations are handled again.
                if (CurrentToolChanged != null) CurrentToolChanged(EditingTool);
            }
            finally
            {
                ignoreDeactivation = false;
            }
        }

        internal void OnRegionModified()
        {
            if (RegionModified != null) RegionModified();
        }

        internal void OnDataChange()
        {
            if (DataChanged != null) DataChanged();
        }

        private void OnIntermediateDataChanged(Garmetra.Data data)
        {
            var eh = IntermediateDataChanged;
            if (eh != null) eh(this, data);
        }

        public event Action RegionModified;

        public void EditingCursorChanged(object o, EventArgs events)
        {
            OnCursorChanged(o);
        }

        public void KeyPressed(object sender, KeyEventArgs args)
        {
            // Delete discards the shape being edited and returns the region to its buffered state.
            if (args.KeyCode == Keys.Delete) CancelEdition();
        }

        public override void Activate()
        {
            base.Activate();
            StoreLastRegion();
        }

        protected void ActivateAndStartSelecting(EventArgs args)
        {
            Activate();
            // The buffer is then replaced by fresh data of its own type before the triggering
            // click is forwarded to start a new shape; the args come from ModifierAndCreatorTool's
            // mouse handlers, so the cast holds.
            if (buffer != null) buffer.AssignFrom(buffer.Type.NewData());
            OnMouseDown((MouseEventArgs)args);
        }

        public void DeactivateTool()
        {
            // Acts only while this creator or its editing tool is the panel's current tool.
            if (panel.CurrentTool != this && panel.CurrentTool != EditingTool)
            {
                return;
            }
            RemoveShapes();
            Deactivate();
            if (panel.CurrentTool == this && Shape == null) Reset();
        }

        public void RemoveShapes()
        {
            Manager.Clear();
        }

        protected void CancelEdition()
        {
            // The region goes back to the buffer, and that state is saved as the baseline again
            // and recorded as an undo step before the tool is deactivated.
            RestoreLastRegion();
            RemoveShapes();
            StoreLastRegion();
            PushUndoChange();
            OnDataChange();
            Deactivate();
            // Invalidate followed by Update repaints the panel at once instead of waiting for the
            // next paint message.
            panel.Invalidate();
            panel.Update();
        }
    }

    /// <summary>
    /// Editing tool paired with one creator. It edits the finished shape through its modifiers,
    /// forwards Color and shape removal to the creator, and raises ShapeDeselected when the user
    /// clicks away from the shape; the creators handle that event by starting a new shape at that
    /// click.
    /// </summary>
    internal class ModifierAndCreatorTool : ShapeModifierTool, ICreatorRegionBase
    {
        public event EventHandler ShapeDeselected;
        public event KeyEventHandler KeyDown;

        private readonly RegionShapeCreatorBase parent;
        private  ViewPanel panel;
        /// <summary>
        /// Records that OnActivated ran, so FinalEdit is committed once per activation in
        /// OnDeactivated.
        /// </summary>
        private bool active = false;

        public ModifierAndCreatorTool(ViewPanel display, ShapesManager shapesManager, ICollection<IShapeModifier> supportedModifiers, RegionShapeCreatorBase parent)
            : base(display, shapesManager, supportedModifiers)
        {
            this.parent = parent;
            panel = display;
        }

        public override bool MultipleSelect
        {
            get { return false; }
        }

        public override Cursor DefaultCursor
        {
            get { return Cursors.Cross; }
        }

        public override bool OnMouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return base.OnMouseDown(e);
            }
            var modelPoint = display.ViewToShapeSpace(e.Location);
            var foundShape = FindHoveredShape(modelPoint);
            var foundModifier = FindHoveredModifier(modelPoint);
            // Left presses on the shape or a modifier handle are edited normally; a left press on
            // empty space deselects and returns false.
            if (foundShape != null || foundModifier != null) return base.OnMouseDown(e);
            OnShapeDeselect(e);
            return false;
        }

        public override bool OnMouseDoubleClick(MouseEventArgs e)
        {
            var modelPoint = display.ViewToShapeSpace(e.Location);
            var foundShape = FindHoveredShape(modelPoint);
            var foundModifier = FindHoveredModifier(modelPoint);
            // Double clicks off the shape, or on a modifier away from any controller (index -1),
            // go to the base; other double clicks deselect.
            if (foundShape == null || (foundModifier != null && foundModifier.CurrentControllerIndex == -1))
            {
                return base.OnMouseDoubleClick(e);
            }
            OnShapeDeselect(e);
            return false;
        }

        private void OnShapeDeselect(EventArgs e)
        {
            if (ShapeDeselected != null) ShapeDeselected(this, e);
            panel.OnChangesCommitted(CommitSource.FinalEdit);
        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // Delete goes only to KeyDown subscribers and is kept from the base tool; the
                // creators subscribe KeyPressed, which cancels the edition. Other keys reach both.
                if (KeyDown != null) KeyDown(this, e);
                return;
            }
            if (KeyDown != null) KeyDown(this, e);
            base.OnKeyDown(e);
        }

        public Color Color
        {
            get { return parent.Color; }
            set { parent.Color = value; }
        }

        public void RemoveShapes()
        {
            parent.RemoveShapes();
        }

        public void SetColorAndApplyChanges(Color color)
        {
            parent.SetColorAndApplyChanges(color);
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            active = true;
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            if (active)
                panel.OnChangesCommitted(CommitSource.FinalEdit);
            active = false;
        }
    }

    internal class RegionRectangleCreatorTool : RegionShapeCreatorBase
    {
        public RegionRectangleCreatorTool(ViewPanel display, ShapesManager manager, RegionShape regionShape, Struct buffer) :
            base(
                display,
                regionShape,
                2,
                2,
                manager,
                () => new Rectangle(display),
                Translator.Tr("Creates a rectangular region."), buffer)
        {
            // The rectangle has two control points and is resized by the bounding box modifier;
            // the editing tool's events are routed back to this creator.
            var modifiers = new IShapeModifier[] { new BoundingBoxModifier(display, manager) };
            EditingTool = new ModifierAndCreatorTool(display, manager, modifiers, this);
            EditingTool.Deactivated += OnEditingToolDeactivated;
            EditingTool.CursorChanged += EditingCursorChanged;
            EditingTool.ShapeDeselected += (sender, args) => { ActivateAndStartSelecting(args); };
            EditingTool.KeyDown += KeyPressed;
        }

        protected override void ApplyToolToRegion(Struct str)
        {
            // Corners are built from the origin along Angle for Width and along Angle + 90 degrees
            // for Height, with the angle converted from degrees to radians. With origin (10, 20),
            // width 30, height 40 and angle 0, the corners are (10, 20), (40, 20), (40, 60) and
            // (10, 60).
            var rectangle = BravaRex.Garmetra.Convert.ToRectangle2D(str, true);
            var right = new PointF(rectangle.Origin.X, rectangle.Origin.Y);
            double angle = rectangle.Angle / 180f * Math.PI;
            double widthAngle = (rectangle.Angle + 90) / 180.0 * Math.PI;
            var left = new PointF((float)(rectangle.Width*Math.Cos(angle) + rectangle.Origin.X), (float)(rectangle.Width*Math.Sin(angle) + rectangle.Origin.Y));
            var verticalVertex = new PointF((float)(rectangle.Height*Math.Cos(widthAngle) + rectangle.Origin.X), (float)(rectangle.Height*Math.Sin(widthAngle) + rectangle.Origin.Y));
            var bottomLeft = new PointF((float)(rectangle.Width*Math.Cos(angle) + verticalVertex.X), (float)(rectangle.Width*Math.Sin(angle) + verticalVertex.Y));
            var points = new[] { right, left, bottomLeft, verticalVertex };
            DrawPolygon(points);
        }
    }

    internal class RegionEllipseCreatorTool : RegionShapeCreatorBase
    {
        public RegionEllipseCreatorTool(ViewPanel display, ShapesManager manager, RegionShape regionShape, Struct buffer) :
            base(
                display,
                regionShape,
                2,
                2,
                manager,
                () => new EllipseRectangle(display, null),
                Translator.Tr("Creates an elliptical region."), buffer)
        {
            // The wiring matches the rectangle creator: a bounding box modifier, with the editing
            // tool's events routed back to this creator.
            var modifiers = new IShapeModifier[] { new BoundingBoxModifier(display, manager) };
            EditingTool = new ModifierAndCreatorTool(display, manager, modifiers, this);
            EditingTool.Deactivated += OnEditingToolDeactivated;
            EditingTool.CursorChanged += EditingCursorChanged;
            EditingTool.ShapeDeselected += (sender, args) => { ActivateAndStartSelecting(args); };
            EditingTool.KeyDown += KeyPressed;
        }

        private void DrawEllipse(BravaRex.Rectangle2D rectangle)
        {
            using (var newRegion = new BravaRex.Region())
            {
                // The ellipse defined by the rectangle is rasterized within RegionShape's width
                // and height and merged according to Color.
                BravaRexKit.AVL.CreateEllipseRegion(rectangle, RegionShape.Width, RegionShape.Height, newRegion);
                DrawRegion(newRegion);
            }
        }

        protected override void ApplyToolToRegion(Struct str)
        {
            var rectangle = BravaRex.Garmetra.Convert.ToRectangle2D(str, true);
            DrawEllipse(rectangle);
        }
    }

    internal partial class RegionPolygonCreatorTool : RegionShapeCreatorBase
    {
        /// <summary>
        /// Polygons need at least three control points and have no practical upper limit; the
        /// joints modifier edits individual vertices.
        /// </summary>
        public RegionPolygonCreatorTool(ViewPanel display, ShapesManager manager, RegionShape regionShape, Struct buffer) :
            base(
                display,
                regionShape,
                3,
                int.MaxValue,
                manager,
                () => new Path(display, true),
                Translator.Tr("Creates a polygonal region."), buffer)
        {
            var modifiers = new IShapeModifier[] { new JointsModifier(display, manager) };
            EditingTool = new ModifierAndCreatorTool(display, manager, modifiers, this);
            EditingTool.Deactivated += OnEditingToolDeactivated;
            EditingTool.CursorChanged += EditingCursorChanged;
            EditingTool.ShapeDeselected += (sender, args) => { ActivateAndStartSelecting(args);};
            EditingTool.KeyDown += KeyPressed;
            // When the modifier reports the shape destroyed, the edition is cancelled and the
            // region reverts to the buffered state.
            modifiers[0].ShapeDestroyed += (sender, args) => CancelEdition();
        }

        private void FinalDrawPath(PointF[] points)
        {
            // Fewer than three points enclose no area, so nothing is drawn.
            if (points.Length < 3) return;
            DrawPolygon(points);
        }

        /// <summary>
        /// The points of an exported Path: its Points blob holds X then Y of each as 32-bit floats.
        /// </summary>
        private static unsafe List<PointF> ExtractPointsFromGarmetraPath(Struct path)
        {
            var points = new List<PointF>();
            byte[] bytes = path["Points"].asBlob().Data ?? new byte[0];
            fixed (byte* stream = bytes)
            {
                // Pinning an empty array yields a null pointer, so missing or empty point data
                // returns an empty list.
                if (stream == null)
                    return points;
                var reader = new Garmetra.Reader(stream, bytes.Length);
                // Each point takes 8 bytes, so a 20-byte blob gives two points and its last 4
                // bytes are ignored.
                for (int i = 0; i < bytes.Length / 8; ++i)
                    points.Add(new PointF(reader.ReadF32(), reader.ReadF32()));
            }
            return points;
        }

        protected override void ApplyToolToRegion(Struct str)
        {
            var points = ExtractPointsFromGarmetraPath(str);
            FinalDrawPath(points.ToArray());
        }
    }
}

/*
 * Wraps the modifier of an axis shape so it can edit a fitting shape. Most input, selection,
 * movement and menu calls are passed to the inner modifier, whose Shape is kept equal to the
 * fitting shape's axis by OnShapeChanged. It adds a pseudo controller index -2 for the band edge,
 * hit when the cursor's distance from the axis is within PointNeighbourhood of half the width.
 * While -2 is current, the inner modifier gets -1 and SetCurrentController turns the point into a
 * new width. Painting shows the inner modifier's marks plus a silver outline of the band.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data;

namespace TallaRo.Shapes
{
    internal class FittingShapeModifier : ShapeModifier, IDisposable
    {
        private IShapeModifier innerModifier;
        /// <summary>
        /// Never reassigned in this class, so Controllers returns an empty array.
        /// </summary>
        private PointF[] controllers;
        /// <summary>
        /// Resize cursors for four 45° sectors, indexed by GetCursorAt.
        /// </summary>
        private Cursor[] widthAdjusters = new Cursor[] { 
            Cursors.SizeWE, 
            Cursors.SizeNWSE,
            Cursors.SizeNS, 
            Cursors.SizeNESW };

        public FittingShapeModifier(IShapeModifier innerModifier)
            : base(innerModifier.Display, innerModifier.ShapesManager)
        {
            this.innerModifier = innerModifier;
            controllers = new PointF[0];
        }

        public override PointF[] Controllers
        {
            get
            {
                return controllers;
            }
        }

        private IFittingShape FittingShape
        {
            get
            {
                return Shape as IFittingShape;
            }
        }

        public override void MouseDoubleClick(MouseEventArgs e)
        {
            innerModifier.MouseDoubleClick(e);
        }

        public override void MouseDown(MouseEventArgs e)
        {
            innerModifier.MouseDown(e);
        }

        public override bool Click(System.Drawing.Point viewPoint)
        {
            return innerModifier.Click(viewPoint);
        }

        public override bool Select( RectangleF selectionRect )
        {
            return innerModifier.Select( selectionRect );
        }

        public override System.Drawing.PointF Move( PointF offset )
        {
            return innerModifier.Move( offset );
        }

        public override System.Drawing.PointF Move( IShape shape, PointF offset )
        {
            return innerModifier.Move( shape, offset );
        }

        public override ControllerState GetControllerState(int index)
        {
            return innerModifier.GetControllerState(index);
        }

        public override void SetCurrentController(PointF value)
        {
            // An active inner controller takes priority. Otherwise index -2 sets the width from
            // the point, so a point 7 units off the axis gives width 14.
            if (innerModifier.CurrentControllerIndex != -1)
                innerModifier.SetCurrentController(value);
            else if (CurrentControllerIndex == -2)
            {
                Shape.SuspendChangeEvents();
                FittingShape.Width = 2 * FittingShape.PointToAxisDistance(value);
                Shape.ResumeChangeEvents(true);
            }
        }

        protected override void OnCurrentControllerIndexChanged()
        {
            // -2 means nothing to the inner modifier, so it gets -1 instead.
            if (CurrentControllerIndex != -2)
                innerModifier.CurrentControllerIndex = CurrentControllerIndex;
            else
                innerModifier.CurrentControllerIndex = -1;

            base.OnCurrentControllerIndexChanged();
        }

        public override bool ContainsPoint(PointF location)
        {
            return innerModifier.ContainsPoint(location) ||
                GetControllerIndexAtLocation(location) == -2;
        }

        public override int GetControllerIndexAtLocation(PointF location)
        {
            var innerIndex = innerModifier.GetControllerIndexAtLocation(location);
            // The edge test is tried only when the inner modifier found nothing. With width 10 and
            // neighbourhood 2, axis distances from 3 to 7 select -2.
            if (innerIndex == -1 &&
                Shape != null &&
                Math.Abs(Shape.GetPointDistance(location) - FittingShape.Width / 2) <= Display.PointNeighbourhood)
            {
                return -2;
            }

            return innerIndex;
        }

        public override bool SupportsShape(IShape shape)
        {
            // Only fitting shapes whose axis the inner modifier also supports are accepted.
            return shape is IFittingShape && innerModifier.SupportsShape((shape as IFittingShape).Axis);
        }

        public override Cursor GetCursorAt(PointF location)
        {
            var controllerIndex = GetControllerIndexAtLocation(location);

            if (controllerIndex == -2)
            {
                if (FittingShape != null)
                {
                    var axisShape = FittingShape.Axis as IAxisShape;
                    if (axisShape != null)
                    {
                        // Adding π/8 before flooring by π/4 picks the nearest 45° sector, and %4
                        // folds opposite directions together. A perpendicular of 0 gives sector 0
                        // (SizeWE), and π/2 gives 5π/8, sector 2 (SizeNS).
                        double angle = Math.PI / 8 + axisShape.GetPerpendicularLineAngleAtPoint(axisShape.GetPointOnAxisProjection(location)) + Display.CoordinateSystem.Angle / 180.0 * Math.PI;
                        angle = Geometry.NormalizeAngle(angle);
                        return widthAdjusters[(int)Math.Floor(angle / (Math.PI / 4)) % 4];
                    }
                }

                return Cursors.Arrow;
            }

            return innerModifier.GetCursorAt(location);
        }

        public override void Paint(PaintEventArgs e)
        {
            innerModifier.Paint(e);

            if (Shape is IFittingShape)
            {
                if ((Shape as IFittingShape).Axis.Valid)
                {
                    // Same shape-to-pixel width conversion as FittingShape painting.
                    float width = (Shape as IFittingShape).Width * Display.Scale * Display.CoordinateSystem.Scale / Display.AdditionalAverageScale;

                    if (width > 0)
                    {
                        using (Pen pen = new Pen(Color.Silver, width))
                        {
                            // The compound array draws two strips at the pen's edges and leaves
                            // the middle empty, outlining the band. Above 6 px each strip is about
                            // 3 px: width 30 gives unit 0.1.
                            float unit = width > 6 ? 3 / width : 0.01f;
                            pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                            pen.CompoundArray = new float[] { 0f, unit, 1f - unit, 1f };
                            (Shape as IFittingShape).Axis.Paint(e, pen);
                        }
                    }
                }
                else
                {
                    // Without a valid axis, the shape's own painting is used instead of the
                    // outline.
                    Shape.Paint(e);
                }
            }
        }

        protected override void OnShapeChanged()
        {
            if (FittingShape != null)
                innerModifier.Shape = FittingShape.Axis;
            else
                innerModifier.Shape = null;

            base.OnShapeChanged();
        }

        public override IEnumerable<ToolStripItem> GetToolStripItems()
        {
            return innerModifier.GetToolStripItems();
        }

        public override IList<ToolStripItem> GetContextMenuItems(PointF location, out bool allowMerge)
        {
            var items = new List<ToolStripItem>();

            allowMerge = true;

            // Points off the axis are projected onto it so the inner modifier builds its menu as
            // if the axis was clicked. The cast throws if the axis is not an IAxisShape.
            if (FittingShape != null && !FittingShape.Axis.ContainsPoint(location))
                location = ((IAxisShape)FittingShape.Axis).GetPointOnAxisProjection(location);

            items.AddRange(innerModifier.GetContextMenuItems(location, out allowMerge));

            // The axis properties entry is a fallback when the inner modifier offers no items.
            if (items.Count == 0 && FittingShape != null && IsShapeBrowsable(FittingShape.Axis))
                items.Add(new PropertiesToolStripItem(FittingShape.Axis));

            // allowMerge comes from the inner modifier and decides whether the fitting shape's own
            // properties entry is added.
            if (allowMerge && IsShapeBrowsable(Shape))
                items.Add(new PropertiesToolStripItem(Shape));

            return items;
        }

        private bool disposed = false;

        /// <summary>
        /// The inner modifier is disposed only on an explicit Dispose call, not from the finalizer.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (innerModifier is IDisposable)
                        (innerModifier as IDisposable).Dispose();
                }
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~FittingShapeModifier()
        {
            Dispose(false);
        }
    }
}

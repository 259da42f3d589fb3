/*
 * Wraps an axis shape with a width, so that a band of that width around the axis can be drawn,
 * hit-tested, resized and serialized. The constructor stores the axis and subscribes to its
 * Changed event. Every such event clamps the stored width to the axis's maximum fitting width and
 * then raises this shape's own change. The width is bounded below by a minimum read from the data
 * type named by Name and above by that axis maximum. Selection, freezing, visibility and state are
 * pushed down to the axis, and distance, rectangle and snapping queries are answered by the axis.
 * Painting draws a translucent stroke as wide as the band, the axis over it, and small triangular
 * markers at segment centres pointing along the perpendicular.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Garmetra;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TallaRo.Data;

namespace TallaRo.Shapes
{
    [System.ComponentModel.Browsable(true)]
    internal class FittingShape<T> : Shape, ICompoundShape, IFittingShape 
        where T : IFittingShapeAxis
    {
        /// <summary>
        /// Centre line of the band. It is also reachable untyped through the explicit
        /// IFittingShape.Axis property.
        /// </summary>
        private T axis;
        /// <summary>
        /// Full band width in shape-space units, so the band reaches width/2 to each side of the
        /// axis.
        /// </summary>
        private float width;

        /// <summary>
        /// Filled by GetMinimalWidth from the Min of the Width field of the data type named by
        /// Name. The Width setter never stores less than this.
        /// </summary>
        protected float MinimumWidth;

        [System.ComponentModel.Browsable(false)]
        public T Axis
        {
            get { return axis; }
            protected set { axis = value; }
        }

        IShape IFittingShape.Axis
        {
            get
            {
                return axis;
            }
            set
            {
                // The cast to T throws InvalidCastException when the assigned shape is not a T.
                axis = (T)value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public override bool IsEmpty
        {
            // Emptiness depends only on the axis. A band with any width is empty while its axis
            // is.
            get { return axis.IsEmpty; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.TypeConverter(typeof(FloatConverter))]
        public virtual float Width
        {
            get
            {
                return width;
            }
            set
            {
                // The minimum is applied before the axis maximum, so the maximum wins when they
                // conflict: with min 2, max 1.5 and value 1, the value becomes 2 and then 1.5.
                if (value < MinimumWidth)
                    value = MinimumWidth;

                var maxWidth = axis.GetMaxFittingWidth();
                if (maxWidth != null && value > maxWidth)
                    value = (float)maxWidth;

                // Change is raised only on a real difference, so repeated assignments of the same
                // width, such as from mouse moves, stay silent.
                if (width != value)
                {
                    width = value;
                    OnChanged();
                }
            }
        }

        public override bool Valid
        {
            get
            {
                // Painting of the band and markers depends on Axis.Valid alone, but the shape as a
                // whole is valid only when both parts are.
                return base.Valid && Axis.Valid;
            }
            protected set
            {
                base.Valid = value;
            }
        }

        public FittingShape(IDisplay display, T axis)
            : base(display)
        {
            this.axis = axis;
            this.axis.Changed += axis_Changed;
            // Must run after the axis is stored, because the base Name is built from axis.Name.
            // Being virtual, it dispatches to overrides and to overridden Name getters even though
            // derived constructors have not run yet.
            GetMinimalWidth();
        }

        protected virtual void GetMinimalWidth()
        {
            // Creates a fresh data instance of the type called Name only to read the declared
            // lower bound of its Width field.
            var width = Garmetra.Type.Env.NewData(this.Name).asStruct();
            MinimumWidth = width["Width"].asReal().Min;
        }

        void axis_Changed(object sender, EventArgs e)
        {
            // Writes the field directly, bypassing the Width setter, so the minimum is not
            // reapplied here. OnChanged is raised on every axis change even when the width stays
            // the same.
            var maxWidth = axis.GetMaxFittingWidth();
            if (maxWidth != null && width > maxWidth)
                width = (float)maxWidth;

            OnChanged();
        }

        public override void Unmap(ICollection<PointF> points)
        {
            // With fewer than two points the axis is left untouched. Suspending events puts the
            // axis_Changed callbacks triggered by the unmap inside the suspended span.
            if (points.Count > 1)
            {
                SuspendChangeEvents();
                axis.Unmap(points);
                ResumeChangeEvents(true);
            }
        }

        public override void Paint(PaintEventArgs e)
        {
            Paint(e, this.Display.ShapePen);
        }

        public override void Paint(PaintEventArgs e, Pen pen)
        {
            if (Hidden)
                return;

            // An invalid axis is painted alone with its own pen, without band or markers.
            if (Axis.Valid)
            {
                BeginPaint(e);

                // Converts the shape-space width to pixels. For example, width 4, display scale 2,
                // coordinate-system scale 1.5 and AdditionalAverageScale 1 give a 12 px pen. Alpha
                // 128 makes the band half transparent.
                using (Pen fieldPen = new Pen(Color.FromArgb(128, this.CurrentColor), this.Width * Display.Scale * Display.CoordinateSystem.Scale / Display.AdditionalAverageScale))
                {
                    fieldPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                    Axis.Paint(e, fieldPen);
                }
                
                // Shadow pen, then shape pen, so the axis line ends up on top of the translucent
                // band.
                Axis.Paint(e, this.Display.ShadowPen);
                Axis.Paint(e, this.Display.ShapePen);

                // This cast throws if the axis type does not implement IAxisShape.
                IAxisShape axisShape = (IAxisShape)Axis;

                // Markers need a non-zero axis length and a finite, non-zero width.
                if (axisShape.Length > 0 && Width != 0 && !float.IsInfinity(Width))
                {
                    using (Pen shadowPen = new Pen(this.Display.ShadowPen.Color, 1))
                    {
                        shadowPen.LineJoin = LineJoin.Round;

                        using (Brush brush = new SolidBrush(CurrentColor))
                        {
                            foreach (var segment in axisShape.Segments)
                            {
                                float angle = axisShape.GetPerpendicularLineAngleAtPoint(segment.Center);

                                // Segments with a non-finite angle or a NaN centre coordinate are
                                // skipped. The product X*Y is NaN when either coordinate is.
                                if (
                                    float.IsNaN(angle) || float.IsInfinity(angle) ||
                                    float.IsNaN(segment.Center.X * segment.Center.Y)
                                    )
                                    continue;

                                PointF center = Display.ShapeSpaceToView(segment.Center);
                                // The coordinate-system angle is in degrees and is converted to
                                // radians to match the perpendicular angle used with Math.Cos and
                                // Math.Sin.
                                angle += (float)(Display.CoordinateSystem.Angle * Math.PI / 180);

                                var perp = new PointF(center.X, center.Y);
                                var perp2 = new PointF(center.X, center.Y);
                                // Offsets of 5 px at right angles to the marker direction, giving
                                // a triangle base 10 px wide centred on the segment centre.
                                var perpOffset = new SizeF(
                                    (float)(5 * Math.Cos(angle + Math.PI / 2)),
                                    (float)(5 * Math.Sin(angle + Math.PI / 2))
                                    );
                                perp.X -= perpOffset.Width;
                                perp.Y -= perpOffset.Height;
                                perp2.X += perpOffset.Width;
                                perp2.Y += perpOffset.Height;

                                // Both base corners are pushed 0.75 px forward along the marker
                                // direction.
                                SizeF offset = new SizeF(
                                    (float)((0.75) * Math.Cos(angle)),
                                    (float)((0.75) * Math.Sin(angle))
                                    );

                                perp.X += offset.Width;
                                perp.Y += offset.Height;
                                perp2.X += offset.Width;
                                perp2.Y += offset.Height;

                                // With angle 0 and centre (100,50), the triangle is (100.75,45),
                                // tip (110,50) and (100.75,55).
                                var points = new PointF[]{ 
                                    perp,
                                    new PointF(center.X + 10 * (float)Math.Cos(angle), center.Y + 10 * (float)Math.Sin(angle)),
                                    perp2
                                };

                                e.Graphics.FillPolygon(brush, points);
                                // DrawLines with three points outlines only the two sides meeting
                                // at the tip, leaving the base edge undrawn.
                                e.Graphics.DrawLines(shadowPen, points);
                            }
                        }
                    }
                }
                EndPaint(e);
            }
            else
            {
                Axis.Paint(e);
            }
        }

        public override void Import(Garmetra.Data data)
        {
            // The axis is imported before Width is set, so the Width setter clamps against the new
            // axis's maximum.
            SuspendChangeEvents();
            var value = data.asStruct();
            Axis.Import(value["Axis"]);
            Width = value["Width"].asReal().Value;
            ResumeChangeEvents(true);
        }

        public override Garmetra.Data Export()
        {
            var data = Garmetra.Type.Env.NewData(Name).asStruct();
            data.SetField("Axis", this.axis.Export());
            // The exported width is raised to the field's declared minimum if it is below it.
            data["Width"].asReal().Value = Math.Max(data["Width"].asReal().Min, (Width));

            return data;
        }

        [System.ComponentModel.Browsable(false)]
        public override string Name
        {
            get
            {
                // For example, an axis named "Polyline2D" gives "PolylineFittingField". The same
                // name selects the data type in GetMinimalWidth and Export.
                return string.Format("{0}FittingField", axis.Name.Replace("2D", string.Empty));
            }
        }

        [System.ComponentModel.Browsable(false)]
        public override bool CanSnapToAngle
        {
            get
            {
                return axis.CanSnapToAngle;
            }
        }

        public float PointToAxisDistance(PointF point)
        {
            if (axis is IAxisShape)
                return ((IAxisShape)axis).PointToAxisDistance(point);

            // Non-axis shapes report infinity, which callers such as the configurator treat as
            // "leave the width alone".
            return float.PositiveInfinity;
        }

        public override float GetPointDistance(PointF location)
        {
            return axis.GetPointDistance(location);
        }

        public override bool ContainsPoint(PointF location)
        {
            // Hit tolerance is the larger of half the width and the display neighbourhood. With
            // width 10 and neighbourhood 3, a point counts when its axis distance is below 5.
            return GetPointDistance(location) < Math.Max(Width / 2, Display.PointNeighbourhood);
        }

        /// <summary>
        /// The box is the union of width-long cross segments placed at each tangent point. It stays
        /// empty when the axis has no tangent points.
        /// </summary>
        public override RectangleF GetBoundingBox()
        {
            RectangleF box = RectangleF.Empty;

            using (Matrix matrix = new Matrix())
            {
                var points = new PointF[2];

                // for each connection compute a small rectangle and unify bounding boxes
                foreach (var nextTangentPoint in (axis as IAxisShape).TangentPoints)
                {
                    // Reset on every pass, because TransformPoints overwrites the array in place.
                    points[0].X = -width / 2;
                    points[0].Y = 0;
                    points[1].X = width / 2;
                    points[1].Y = 0;

                    // Clears the previous tangent point's transform so translations and rotations
                    // do not accumulate.
                    matrix.Reset();

                    // translate according to the nextTangentPoint
                    matrix.Translate(nextTangentPoint.X, nextTangentPoint.Y);

                    // rotate according to the axis tangent vector
                    float angle = (axis as IAxisShape).GetPerpendicularLineAngleAtPoint(nextTangentPoint);
                    // Matrix.Rotate takes degrees. Rotation is prepended, so points are rotated
                    // first and then translated. With width 4, angle π/2 and tangent point (10,0),
                    // the ends become (10,-2) and (10,2).
                    matrix.Rotate((float)(angle / Math.PI * 180.0));

                    // transform the points
                    matrix.TransformPoints(points);

                    // take into account the width of the field
                    var bbox = RectangleF.FromLTRB(
                            points.Min(p => p.X),
                            points.Min(p => p.Y),
                            points.Max(p => p.X),
                            points.Max(p => p.Y)
                        );

                    // The first box is taken as is, and later ones are merged by union.
                    if (box == RectangleF.Empty)
                        box = bbox;
                    else
                        box = RectangleF.Union(box, bbox);
                }
            }

            return box;
        }

        protected override void OnSelectedChanged()
        {
            // Each of the four state handlers mirrors the value onto the axis before the base
            // handling runs.
            axis.Selected = Selected;
            base.OnSelectedChanged();
        }

        protected override void OnFrozenChanged()
        {
            axis.Frozen = Frozen;
            base.OnFrozenChanged();
        }

        protected override void OnHiddenChanged()
        {
            axis.Hidden = Hidden;
            base.OnHiddenChanged();
        }

        protected override void OnStateChanged()
        {
            axis.State = State;
            base.OnStateChanged();
        }

        public override bool IsInRect(RectangleF viewRect)
        {
            return axis.IsInRect(viewRect);
        }

        IEnumerable<IShape> ICompoundShape.InnerShapes
        {
            get
            {
                // The axis is the only inner shape.
                yield return axis;
            }
        }

        public override string ToString()
        {
            // Guards against a null axis, for which the text is empty.
            if (axis == null)
                return string.Empty;

            return axis.ToString();
        }

        private class PenState
        {
            public float Width { get; private set; }
            public Color Color { get; private set; }
            public DashStyle DashStyle { get; private set; }

            public PenState(float width, Color color, DashStyle dashStyle)
            {
                Width = width;
                Color = color;
                DashStyle = dashStyle;
            }
        }
    }
}

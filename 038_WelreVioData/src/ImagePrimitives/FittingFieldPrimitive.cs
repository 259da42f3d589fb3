/*
 * Draws a fitting field: an axis primitive of type T surrounded by a band of a given width, with a
 * small triangular marker at each segment midpoint. FittingFieldPrimitive loads the axis data into
 * its own T instance and reads the width. It then hands bounding box, hit testing, painting and
 * index location to that axis, passing the width where needed. AxisSegment carries the midpoint,
 * the distance along the axis and the length that the markers are placed from.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TallaRo.Controls;
using TallaRo.Data.Visualization;
using WelreVio.Properties;
using ZENLEVIO.Common;

namespace WelreVio.Data.ImagePrimitives
{
    /// <summary>
    /// One piece of an axis. Center is the midpoint of the piece, Position is the distance from the
    /// axis start to that midpoint, and Length is the piece's own length, as PathPrimitive fills
    /// them.
    /// </summary>
    struct AxisSegment
    {
        private PointF center;
        private float position;
        private float length;

        public PointF Center
        {
            get { return center; }
            set { center = value; }
        }

        public float Position
        {
            get { return position; }
            set { position = value; }
        }

        public float Length
        {
            get { return length; }
            set { length = value; }
        }

        public AxisSegment(PointF center, float position, float length)
        {
            this.position = position;
            this.center = center;
            this.length = length;
        }
    }

    class FittingFieldPrimitive<T> : BasePrimitive
        where T : BasePrimitive, IAxisPrimitive, new()
    {
        private const float IndicatorShift = 5f;
        private const float IndicatorLength = 10f;

        private T axis;

        private float width;
        private RectangleF boundingBox;

        public FittingFieldPrimitive()
        {
            axis = new T();
            boundingBox = RectangleF.Empty;
        }

        protected virtual string Name
        {
            // The expected type name is the axis name without "2D", followed by "FittingField". An
            // axis named "Path" gives "PathFittingField".
            get { return string.Format("{0}FittingField", axis.Name.Replace("2D", string.Empty)); }
        }

        protected T Axis
        {
            get { return axis; }
        }

        protected float Width
        {
            get { return width; }
        }

        public override PrimitiveMode Mode
        {
            get { return PrimitiveMode.PrimitiveLike; }
        }

        protected unsafe override bool LoadData(Garmetra.Type type, Byte* data)
        {
            if (type.Name != Name) return false;
            // The axis value is taken from the first field of the root struct type, copied out of
            // the buffer and handed to the axis. The width is then found by name with a separate
            // reader over the same data.
            Garmetra.Type linVecTypeAddress = type.GetRootType().asStructType().GetFieldType(0);
            PortStreamRef linVecCopy = PortStreamRef.FromStream(linVecTypeAddress, (IntPtr)data);
            axis.SetData(linVecCopy);

            Garmetra.Reader reader = new Garmetra.Reader(data, Int32.MaxValue);
            reader.SkipTo(type, "Width");
            width = reader.ReadF32();
            // Clearing the cached box makes ComputeBoundingBox recompute it for the new axis and
            // width on next use.
            boundingBox = RectangleF.Empty;
            return true;
        }

        protected override RectangleF ComputeBoundingBox()
        {
            if (HasNoData) return RectangleF.Empty;
            if (boundingBox.IsEmpty) boundingBox = axis.CalculateBoundingBox(width);
            return boundingBox;
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (HasNoData) return false;
            return axis.HitTest(width, x, y, tolerance);
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (HasNoData)
                return;

            // fitting field rect

            using (Pen fittingFieldPen = new Pen(Color.FromArgb(128, color.Color), t.TransformWidth(width)))
         {
                // The band is the axis stroked with a half-transparent pen as wide as the field
                // after transformation. Round joins fill the corners of a polyline band. The axis
                // is then painted over it with the normal pen.
                fittingFieldPen.LineJoin = LineJoin.Round;
                axis.Paint(g, fittingFieldPen, t);
            }

            axis.Paint(g, color.Pen, t);

            // fitting field indicators:

            if (!(axis.Length > 0) || width == 0 || float.IsInfinity(width)) return;

            // The early return above ensures markers are drawn only for a positive axis length and
            // a nonzero, finite width. Written as !(Length > 0), that test also rejects a NaN
            // length.
            using (Pen indicatorPen = new Pen(color.Color, 1f))
            using (Brush indicatorBrush = new SolidBrush(color.Color))
            {
                foreach (var segment in axis.Segments)
                {
                    float angle = axis.GetPerpendicularLineAngleAtPoint(segment.Center);
                    // A segment whose angle is undefined, or whose midpoint has a NaN coordinate,
                    // gets no marker. The product of the coordinates is NaN when either coordinate
                    // is NaN.
                    if (float.IsNaN(angle) || float.IsInfinity(angle) || float.IsNaN(segment.Center.X * segment.Center.Y)) continue;

                    PointF point = segment.Center;
                    PointF oppositePoint = segment.Center;

                    // Marker sizes are scaled by the DPI factor and divided by t.Scale before
                    // being added to image coordinates. The two base points lie IndicatorShift to
                    // either side along angle + π/2, and the apex lies IndicatorLength along
                    // angle. With angle 0, DPI factor 1 and scale 1, a midpoint (cx, cy) gives
                    // base points (cx, cy − 5) and (cx, cy + 5) and apex (cx + 10, cy).
                    SizeF shift = new SizeF((float)(FittingFieldPrimitive<T>.IndicatorShift * HighDPIHelper.RelativeDPI / t.Scale * Math.Cos(angle + Math.PI / 2)),
                        (float)(FittingFieldPrimitive<T>.IndicatorShift * HighDPIHelper.RelativeDPI / t.Scale * Math.Sin(angle + Math.PI / 2)));

                    point.X -= shift.Width;
                    point.Y -= shift.Height;

                    oppositePoint.X += shift.Width;
                    oppositePoint.Y += shift.Height;
                    Point[] indicatorPoints =
                    {
                        t.Transform(point),
                        t.Transform(new PointF(
                            (float)(segment.Center.X + FittingFieldPrimitive<T>.IndicatorLength * HighDPIHelper.RelativeDPI / t.Scale * Math.Cos(angle)),
                            (float)(segment.Center.Y + FittingFieldPrimitive<T>.IndicatorLength * HighDPIHelper.RelativeDPI / t.Scale * Math.Sin(angle)))),
                        t.Transform(oppositePoint)
                    };
                    // The triangle is filled and then outlined in the same colour.
                    g.FillPolygon(indicatorBrush, indicatorPoints);
                    g.DrawLines(indicatorPen, indicatorPoints);
                }
            }
        }

        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            return axis.GetIndexLocation(t, clip);
        }
    }
}

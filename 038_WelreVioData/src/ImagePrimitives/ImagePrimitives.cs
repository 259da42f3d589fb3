/*
 * Loads vector primitives from typed binary data and draws them on an image preview.
 * BasePrimitive.SetData unwraps null, conditional and optional wrappers and records the state
 * flags. It then hands a raw pointer to the subclass LoadData, which checks the type name and
 * reads its fields. Drawing, bounding boxes, hit tests and info text return early or empty while
 * HasNoData is set. The arc primitive normalizes its angles on load and also serves as an axis
 * with a length, point sampling and its own hit test, while the annotated point primitives draw
 * their integer label through a shared helper that places text beside the screen point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garmetra;
using TallaRo;
using TallaRo.Controls;
using TallaRo.Data.Visualization;

using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using BravaRex;
using WelreVio.Data.ImageViewTools;
using Size = System.Drawing.Size;
using String = System.String;

namespace WelreVio.Data.ImagePrimitives
{
    internal class PointAnnotationDrawingHelper
    {
        public static void DrawStringAnnotation(Graphics g, SolidBrush brush, PointF point, string text)
        {
            // Text sits a DPI-scaled offset to the right of and above the point. Only this anchor
            // is tested against the clip, so a label whose anchor falls outside is skipped even if
            // part of the text would be visible.
            PointF textPos = new PointF(point.X + HighDPIHelper.Rescale(2), point.Y - HighDPIHelper.Rescale(15));
            if (!g.ClipBounds.Contains(textPos))
                return;

            g.DrawString(text, SystemFonts.DefaultFont, brush, textPos);
        }

        public static void DrawPointAnnotation(Graphics g, SolidBrush brush, PointF point, PointF annotatedPoint)
        {
            // The casts truncate coordinates toward zero, so an annotation of (3.7, -2.9) shows as
            // "3,-2".
            string text = String.Format("{0},{1}", (int)annotatedPoint.X, (int)annotatedPoint.Y);
            DrawStringAnnotation(g, brush, point, text);
        }

        public static void DrawIntAnnotation(Graphics g, SolidBrush brush, PointF point, int value)
        {
            string text = String.Format("{0}", value);
            DrawStringAnnotation(g, brush, point, text);
        }
    }

    internal class AnnotatedPoint2DPrimitive : SimpleLabelPrimitive
    {
        private PointF annotatedPoint = PointF.Empty;
        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "AnnotatedPoint2D")
            {
                return false;
            }

            // The payload is four floats, read in this order: point X and Y, then annotation X and
            // Y.
            Reader r = new Reader(data, Int32.MaxValue);
            point = new PointF(r.ReadF32(), r.ReadF32());
            annotatedPoint.X = r.ReadF32();
            annotatedPoint.Y = r.ReadF32();

            return true;
        }

        protected override string GetDetails()
        {
            return String.Format("X:{0:0.000}; Y:{1:0.000}; Annotation({2},{3})",
                                 point.X, point.Y,
                                 (int) annotatedPoint.X, (int) annotatedPoint.Y);
        }

        protected override void RenderAnnotatedPoint(Graphics g, SolidBrush brush, Point position)
        {
            PointAnnotationDrawingHelper.DrawPointAnnotation(g, brush, position, annotatedPoint);
        }
    }

    internal class AnnotatedPoint2DArrayPrimitive : SimpleLabelArrayPrimitive
    {
        private PointF[] annotatedPoints;

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            // Anything that is not a list named AnnotatedPoint2DArray whose items are
            // AnnotatedPoint2D is rejected, so the fixed per-item layout read below holds.
            if (type.Name != "AnnotatedPoint2DArray" || type.GetRootType().Kind != TypeKind.LIST)
            {
                return false;
            }
            if (type.GetRootType().asListType().ItemsType.Name != "AnnotatedPoint2D")
            {
                return false;
            }

            Reader r = new Reader(data, Int32.MaxValue);
            // The layout is a 32-bit count followed by four floats per item, and a count above
            // MaxArraySize fails the load before any array is allocated.
            pointCount = r.ReadI32();
            if (pointCount > MaxArraySize) return false;

            points = new PointF[pointCount];
            annotatedPoints = new PointF[pointCount];

            for (int i = 0; i < pointCount; i++)
            {
                points[i].X = r.ReadF32();
                points[i].Y = r.ReadF32();
                annotatedPoints[i].X = r.ReadF32();
                annotatedPoints[i].Y = r.ReadF32();
            }

            return true;
        }

        protected override void RenderAnnotatedPoint(Graphics g, SolidBrush brush, Point position, int i)
        {
            // i indexes the arrays filled in LoadData, so it must be below pointCount.
            PointAnnotationDrawingHelper.DrawPointAnnotation(g, brush, position, annotatedPoints[i]);
        }
    }

    internal class ArcPrimitive : BasePrimitive, IAxisPrimitive
    {
        private Arc2D arc;
        /// <summary>
        /// headPoint and headDir come from the arc as loaded, before its angles are normalized, and
        /// place the arrowhead at the arc's end.
        /// </summary>
        private PointF headPoint;
        private PointF headDir;

        private PointF ArcCenter { get { return new PointF(arc.Center.X, arc.Center.Y); } }

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "Arc2D")
            {
                return false;
            }

            arc = BravaRex.Garmetra.Convert.ToArc2D(new IntPtr(data), true);
            // alpha is the end angle in radians, and beta turns it a quarter turn toward the sweep
            // direction, giving the travel direction at the end. Example: center (0,0), radius 10,
            // start 0 and sweep 90 give headPoint (0,10) and headDir (-1,0).
            double alpha = (arc.StartAngle + arc.SweepAngle) * Math.PI / 180.0;
            double beta = alpha + Math.PI / 2 * Math.Sign(arc.SweepAngle);

            headPoint = new PointF(arc.Center.X + (float)Math.Cos(alpha) * arc.Radius, arc.Center.Y + (float)Math.Sin(alpha) * arc.Radius);
            headDir = new PointF((float)Math.Cos(beta), (float)Math.Sin(beta));

            float startAngle = arc.StartAngle;
            float sweepAngle = arc.SweepAngle;

            // A negative sweep is rewritten as the same span swept forward from its other end, so
            // the stored arc keeps a non-negative sweep. Example: start 30 with sweep -60 becomes
            // start -30 with sweep 60.
            if (sweepAngle < 0)
            {
                startAngle += sweepAngle;
                sweepAngle = -sweepAngle;
            }

            // Sweeps beyond a full turn are clamped to 360, so the arc covers at most one
            // revolution.
            if (sweepAngle > 360)
            {
                sweepAngle = 360.0f;
            }

            startAngle = Geometry.NormalizeAngleDeg(startAngle);
            // The stored arc now holds the normalized angles, which details, bounding box, hit
            // test and drawing all use, while the arrowhead still follows the original direction.
            arc = new Arc2D(arc.Center, arc.Radius, startAngle, sweepAngle);

            return true;
        }

        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            return t.Transform(headPoint);
        }

        protected override string GetDetails()
        {
            return string.Format("X:{0:0.000}; Y:{1:0.000}; Radius:{2:0.000}; StartAngle:{3:0.000}; SweepAngle:{4:0.000}",
                                  arc.Center.X, arc.Center.Y, arc.Radius, arc.StartAngle, arc.SweepAngle);
        }

        protected override RectangleF ComputeBoundingBox()
        {
            if (HasNoData)
                return RectangleF.Empty;
            RectangleF bb = Geometry.GetArcBoundingBox(ArcCenter, arc.Radius, arc.StartAngle, arc.SweepAngle);
            // The box is grown by half a unit on every side of the exact arc extent.
            bb.Inflate(0.5f, 0.5f);
            return bb;
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (HasNoData)
                return false;

            // Check detection between two concentric circles

            double dx = x - arc.Center.X;
            double dy = y - arc.Center.Y;
            // The point must lie in the ring between radius minus tolerance and radius plus
            // tolerance, with the inner radius floored at 0.0001, and its Atan2 angle in degrees
            // must then fall in the sweep. Example: center (0,0), radius 10, tolerance 1 and point
            // (10.5,0) give d2 110.25, which lies within 81..121, at angle 0.
            double d2 = dx * dx + dy * dy;

            double r = arc.Radius + tolerance;
            if (d2 > r * r)
                return false;

            r = Math.Max(0.0001, arc.Radius - tolerance);
            if (d2 < r * r)
                return false;

            // Angle in arc

            return Geometry.IsAngleInSweepRangeDeg(
                Geometry.NormalizeAngleDeg((float)(Math.Atan2(dy, dx) * 180.0f / Math.PI)),
                arc.StartAngle, arc.SweepAngle);
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            Draw(g, color.Pen, t);
        }

        private void Draw(Graphics g, Pen pen, PreviewTransform t)
        {
            // Arcs with a radius at or below 0.0001 draw nothing.
            if (HasNoData || arc.Radius <= 0.0001f) return;

            PointF centerT = t.Transform(ArcCenter);
            float radiusT = t.TransformWidth(arc.Radius);
            // The arc is drawn on the transformed circle's bounding square, using the normalized
            // angles.
            g.DrawArc(pen, centerT.X - radiusT, centerT.Y - radiusT, 2 * radiusT, 2 * radiusT, arc.StartAngle, arc.SweepAngle);

            // A zero sweep gets no arrowhead.
            if (arc.SweepAngle > 0.0001f)
            {
                const float HEAD_SIZE = 14.0f;
                float headSize = HEAD_SIZE * HighDPIHelper.RelativeDPI;
                float dx = headDir.X * headSize;
                float dy = headDir.Y * headSize;

                Point centerPoint = t.Transform(headPoint);
                // p1 and p2 sit one head length back from the tip along headDir and 0.4 of that
                // length to either side, forming a triangle whose tip is the transformed end
                // point. The head size scales with DPI.
                PointF p1 = new PointF(centerPoint.X - dx + dy * 0.4f, centerPoint.Y - dy - dx * 0.4f);
                PointF p2 = new PointF(centerPoint.X - dx - dy * 0.4f, centerPoint.Y - dy + dx * 0.4f);

                g.FillPolygon(pen.Brush, new PointF[] {
                    centerPoint, p1, p2, centerPoint
                });
            }
                
        }

        #region IAxisPrimitive Members

        string IAxisPrimitive.Name { get { return "Arc"; } }

        void IAxisPrimitive.Paint(Graphics g, Pen pen, PreviewTransform t)
        {
            Draw(g, pen, t);
        }

        /// <summary>
        /// Arc length is the radius times the sweep in radians. Example: radius 10 with sweep 90
        /// gives about 15.708.
        /// </summary>
        float IAxisPrimitive.Length { get { return arc.Radius * (float)(Math.Abs(arc.SweepAngle) / 180.0f * Math.PI); } }

        IEnumerable<AxisSegment> IAxisPrimitive.Segments
        {
            // The arc is exposed as a single segment anchored at its midpoint, half the length
            // from either end.
            get { yield return new AxisSegment(((IAxisPrimitive)this).GetPointAt(((IAxisPrimitive)this).Length / 2), ((IAxisPrimitive)this).Length / 2, ((IAxisPrimitive)this).Length); }
        }

        float IAxisPrimitive.GetPerpendicularLineAngleAtPoint(PointF point)
        {
            return (float)Geometry.FindAngle(ArcCenter, point);
        }

        PointF IAxisPrimitive.GetPointAt(float distance)
        {
            // The start angle is converted to radians, and distance divided by radius is added in
            // the direction of the stored sweep's sign. Example: radius 10, start 0 and distance
            // 15.708 give about (0,10).
            float angle = (float)(arc.StartAngle / 180.0f * Math.PI) + Math.Sign(arc.SweepAngle) * distance / arc.Radius;
            return new PointF((float)(arc.Center.X + arc.Radius * Math.Cos(angle)),
                              (float)(arc.Center.Y + arc.Radius * Math.Sin(angle)));
        }

        RectangleF IAxisPrimitive.CalculateBoundingBox(float width)
        {
            // A band of the given width is bounded by the union of the inner and outer arcs'
            // boxes. The inner radius is floored at 0.001 so it stays positive when the width
            // exceeds twice the radius.
            RectangleF r = RectangleF.Union(Geometry.GetArcBoundingBox(ArcCenter, Math.Max(0.001f, arc.Radius - width / 2), arc.StartAngle, arc.SweepAngle),
                                            Geometry.GetArcBoundingBox(ArcCenter, arc.Radius + width / 2, arc.StartAngle, arc.SweepAngle));
            r.Inflate(0.25f, 0.25f);
            return r;
        }

        bool IAxisPrimitive.HitTest(float width, double x, double y, double tolerance)
        {
            // Half the band width acts as the tolerance unless the caller's tolerance is larger.
            return HitTest(x, y, Math.Max(width/2, tolerance));
        }
        #endregion
    }

    internal abstract class BasePrimitive : IDisposable
    {
        protected const int MaxScreenValue = 32500;

        /// <summary>
        /// HasNilData marks a typed null or a conditional or optional value whose presence flag is
        /// false, and every path that sets it also sets HasNoData.
        /// </summary>
        public bool HasNilData { get; private set; }
        public bool HasNoData { get; protected set; } = true;
        public string DataTypeName { get; private set; }
        public bool IsListData { get; private set; }

        private static Font indexTagFont;

        protected abstract unsafe bool LoadData(Garmetra.Type type, byte* data);
        protected abstract RectangleF ComputeBoundingBox();

        public unsafe bool SetData(ZENLEVIO.Common.PortStreamRef data)
        {
            // Flags are reset first so a reused primitive keeps no state from its previous load.
            HasNoData = false;
            HasNilData = false;
            IsListData = false;

            // Null or empty input counts as no data with no type name, yet it still reports a
            // successful load.
            if (data == null || data.IsEmpty)
            {
                HasNoData = true;
                DataTypeName = null;
                return true;
            }

            if (data.Type.Kind == TypeKind.NULL)
            {
                HasNoData = true;
                HasNilData = true;
                DataTypeName = data.Type.Name;
                return true;
            }

            DataTypeName = data.Type.Name;
            // Without a native pointer the managed buffer is pinned, and the load must finish
            // inside the fixed block because the pointer is only valid there.
            if (data.Ptr == IntPtr.Zero)
            {
                fixed (byte* buffer = data.DataBuffer)
                {
                    return SetData(data.Type, new Reader(buffer, Int32.MaxValue));
                }
            }
            return SetData(data.Type, new Reader((byte*)data.Ptr.ToPointer(), Int32.MaxValue));
        }

        private unsafe bool SetData(Garmetra.Type type, Reader reader)
        {
            // Conditional and optional values start with a presence flag, where false marks the
            // value as nil. From then on the wrapped item type is used.
            if (type.GetRootType().Kind == TypeKind.CONDITIONAL)
            {
                HasNilData = !reader.ReadBool();
                HasNoData |= HasNilData;
                type = type.GetRootType().asConditionalType().ItemType;
            }
            else if(type.GetRootType().Kind == TypeKind.OPTIONAL)
            {
                HasNilData = !reader.ReadBool();
                HasNoData |= HasNilData;
                type = type.GetRootType().asOptionalType().ItemType;
            }
            else
            {
                HasNoData = false;
            }

            // IsListData is taken from the unwrapped type, so an optional list still counts as a
            // list.
            IsListData = type.GetRootType().Kind == TypeKind.LIST;

            if (HasNilData)
                return true;

            // LoadData receives a pointer past whatever the reader has consumed, which for wrapped
            // types is after the presence flag.
            return LoadData(type, (byte*)reader.Data.ToPointer() + reader.Position);
        }

        public virtual string GetInfo()
        {
            return String.Empty;
        }

        public string GetExtendedInfo()
        {
            if (HasNoData) return null;
            string details = null;
            if (!HasNilData)
            {
                details = GetDetails();
            }
            // GetDetails takes precedence over GetInfo, and with neither only the type name is
            // shown. Lists append details directly, while other types put them in parentheses, as
            // in "Arc2D (X:...)".
            if (details == null)
            {
                details = GetInfo();
            }
            if (String.IsNullOrEmpty(details))
            {
                return DataTypeName;
            }
            return String.Format(IsListData?"{0}{1}":"{0} ({1})", DataTypeName, details);
        }

        protected virtual string GetDetails()
        {
            return null;
        }

        public override string ToString()
        {
            return GetInfo();
        }

        public RectangleF GetBoundingBox()
        {
            if (HasNoData)
                return RectangleF.Empty;
            return ComputeBoundingBox();
        }

        public abstract Point GetIndexLocation(PreviewTransform t, RectangleF clip);

        public abstract bool HitTest(double x, double y, double tolerance);

        public void DrawPrimitive(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (!HasNoData)
                Draw(g, color, t);
        }

        protected abstract void Draw(Graphics g, ColorSource color, PreviewTransform t);

        public virtual PrimitiveMode Mode { get { return PrimitiveMode.PrimitiveLike; } }

        public void Dispose()
        {
            Disposing();
        }

        protected virtual void Disposing()
        {
        }

        protected static void DrawIndex(Graphics g, int index, Point location, ColorSource color)
        {
            // The font is fetched once and cached in a static field shared by all primitives.
            if (indexTagFont == null)
            {
                indexTagFont = SystemFonts.DefaultFont;
            }
            // A cheap test against a box estimated from the font height rejects off-screen tags
            // before the text is measured.
            if (!g.ClipBounds.IntersectsWith(new RectangleF(location.X - 5, location.Y - 5, indexTagFont.Height * 3 + 10, indexTagFont.Height * 2 + 10)))
                return;

            string indexStr = index.ToString();
            Rectangle indexBorderRect = new Rectangle(location, TextRenderer.MeasureText(indexStr, indexTagFont, Size.Empty, TextFormatFlags.NoPrefix));
            // The measured text size is padded by 5 pixels in width and height for the background
            // box.
            indexBorderRect.Width += 5;
            indexBorderRect.Height += 5;

            if (!g.ClipBounds.IntersectsWith(indexBorderRect))
                return;

            g.FillRectangle(color.LabelBackgroundBrush, indexBorderRect);
            TextRenderer.DrawText(g, indexStr, indexTagFont, indexBorderRect, 
                                  color.Color, Color.Transparent,
                                  TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding);
        }

        public enum PrimitiveMode
        {
            PrimitiveLike,
            ImageLike
        }
    }

    internal static unsafe class DataHelper
    {
        public static bool IsFinite(float f)
        {
            // The mask clears the IEEE 754 sign bit, and the remaining bits fall below the
            // positive-infinity pattern only for finite values, so NaN and both infinities return
            // false.
            return (*(int*) (&f) & 0x7fffffff) < 0x7f800000;
        }

        public static bool IsFinite(this PointF p)
        {
            return IsFinite(p.X) && IsFinite(p.Y);
        }
    }
}

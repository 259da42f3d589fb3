/*
 * Holds a polyline or polygon read from a serialized Path value, draws it in the preview and
 * serves as the axis of a fitting field. In one pass, LoadData fills the point list and closed
 * flag and computes the padded bounding box, total length and average step length. Hit testing,
 * drawing and the IAxisPrimitive members then read these cached values. The average step decides
 * whether vertices get arrow caps and a start marker. The axis segment list is built lazily from
 * the points and dropped on every reload.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TallaRo.Controls;
using TallaRo.Data.Visualization;
using WelreVio.Properties;
using ZENLEVIO.Common;

namespace WelreVio.Data.ImagePrimitives
{
    class PathPrimitive : BasePrimitive, IAxisPrimitive
    {
        protected List<PointF> points = new List<PointF>();
        protected bool closed;
        /// <summary>
        /// NaN until a path is loaded. FittingFieldPrimitive skips its markers unless the length is
        /// positive.
        /// </summary>
        private float length = float.NaN;
        private RectangleF boundingBox;
        /// <summary>
        /// Mean distance between consecutive points, not counting the closing segment.
        /// PathArrayPrimitive may overwrite it with the array-wide minimum.
        /// </summary>
        private float averagePointDistance;

        public float AveragePointDistance
        {
            get { return averagePointDistance; }
            set { averagePointDistance = value; }
        }

        /// <summary>
        /// Built by the Segments getter and cleared in LoadData so it always matches the current
        /// points.
        /// </summary>
        private List<AxisSegment> segmentCenters; 

        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            // The index anchor is the first point on screen, or the origin when the path is empty.
            if (points.Count > 0) return new Point(t.TransformX(points[0].X), t.TransformY(points[0].Y));
            else return Point.Empty;
        }

        protected unsafe override bool LoadData(Garmetra.Type type, Byte* data)
        {
            if (type.Name != "Path") return false;
            using (var path = BravaRex.Garmetra.Convert.ToPath((IntPtr)data, true))
            {
                closed = path.Closed;
                points.Clear();
                points.AddRange(path.ToArray().Select(p => new PointF(p.X, p.Y)));
            }
            if (points.Count >= 2)
            {
                //bounding box
                float maxX, minX, maxY, minY;
                // Min and max start at the first point, so no coordinate can be both below the
                // minimum and above the maximum, which makes else-if enough.
                maxX = minX = points[0].X;
                maxY = minY = points[0].Y;
                double sum = 0;
                for (int i = 1; i < points.Count; i++)
                {
                    if (points[i].X < minX) minX = points[i].X;
                    else if (points[i].X > maxX) maxX = points[i].X;
                    if (points[i].Y < minY) minY = points[i].Y;
                    else if (points[i].Y > maxY) maxY = points[i].Y;

                    float dx = points[i].X - points[i - 1].X;
                    float dy = points[i].Y - points[i - 1].Y;
                    // The step length is the straight-line distance between neighbouring points.
                    sum += Math.Sqrt((double) dx*dx + (double) dy*dy);
                }
                // Length includes the closing segment of a closed path, while the average uses
                // only the open steps. For (0,0), (3,4), (3,10) the steps are 5 and 6, giving an
                // average of 5.5 and an open length of 11. Closed, the extra step √109 ≈ 10.44
                // makes the length about 21.44.
                double closingLength = 0;
                if (closed)
                {
                    double cx = points[0].X - points[points.Count - 1].X;
                    double cy = points[0].Y - points[points.Count - 1].Y;
                    closingLength = Math.Sqrt(cx*cx + cy*cy);
                }
                length = (float) (sum + closingLength);
                averagePointDistance = (float) (sum/(points.Count - 1));
                // The box is padded by half a unit on each side. The example above gives left
                // −0.5, top −0.5, right 3.5 and bottom 10.5.
                boundingBox = RectangleF.FromLTRB(minX - 0.5f, minY - 0.5f, maxX + 0.5f, maxY + 0.5f);
            }
            else
            {
                length = 0;
                // An average of float.MaxValue keeps a path with fewer than two points from
                // lowering the minimum that PathArrayPrimitive computes. A single point still gets
                // a 1×1 box centred on it.
                averagePointDistance = float.MaxValue;
                if (points.Count == 1) boundingBox = new RectangleF(points[0].X - 0.5f, points[0].Y - 0.5f, 1f, 1f);
                else boundingBox = RectangleF.Empty;
            }
            if (segmentCenters != null) segmentCenters = null;
            return true;
        }

        /// <summary>
        /// Reads raw point data in which count is a byte length. Each point takes two 32-bit
        /// floats, so the loop advances 8 bytes per point; 24 bytes give three points.
        /// </summary>
        private unsafe void LoadPathData(byte* dataPointer, int count)
        {
            points.Clear();
            if (dataPointer == null || count <= 0) return;

            Garmetra.Reader reader = new Garmetra.Reader(dataPointer, count);
            for (int i = 0; i < count; i += 2*4)
            {
                float x = reader.ReadF32();
                float y = reader.ReadF32();
                points.Add(new PointF(x, y));
            }
        }

        protected override RectangleF ComputeBoundingBox()
        {
            return HasNoData ? RectangleF.Empty : boundingBox;
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (HasNoData) return false;
            if (points == null || points.Count < 2) return false;
            // The padded box, widened by the tolerance, rejects distant points before any segment
            // is tested.
            if (x < boundingBox.Left - tolerance || y < boundingBox.Top - tolerance
                || x > boundingBox.Right + tolerance || y > boundingBox.Bottom + tolerance)
                return false;
            for (int i = 1; i < points.Count; i++)
            {
                if (Segment2DPrimitive.Segment2DHitTest(points[i-1], points[i], x, y, tolerance)) return true;
            }
            // A closed path also tests its closing segment, from the last point back to the first.
            if (closed && Segment2DPrimitive.Segment2DHitTest(points[points.Count-1], points[0], x, y, tolerance)) return true;
            return false;
        }

        public override string GetInfo()
        {
            if (points.Count != 0) return String.Empty;
            return "(" + Translator.Tr("Empty") + ")";
        }

        protected override string GetDetails()
        {
            return String.Format("{0}:{1}, {2}:{3}", Translator.Tr("Size"), points.Count, Translator.Tr("Closed"),
                closed);
        }

        private bool PointsVisible(PreviewTransform t)
        {
            // Vertices count as visible when the average step exceeds 15 times the DPI factor
            // divided by the scale. At scale 2 and DPI factor 1 the threshold is 7.5, so the 5.5
            // example above gets no vertex markers.
            return averagePointDistance > 15*HighDPIHelper.RelativeDPI/t.Scale;
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (HasNoData) return;

            if (PointsVisible(t))
            {
                // color.Pen is also used by other primitives' drawing. Its end cap is therefore
                // changed only for this call and restored in finally, even if drawing throws.
                var pen = color.Pen;
                var initialEndCap = pen.EndCap;

                try
                {
                    pen.EndCap = LineCap.Custom;
                    pen.CustomEndCap = Segment2DPrimitive.VectorEndCap;

                    Draw(g, pen, t);
                }
                finally
                {
                    pen.EndCap = initialEndCap;
                }
            }
            else
            {
                Draw(g, color.Pen, t);
            }
        }

        protected void Draw(Graphics g, Pen pen, PreviewTransform t)
        {
            if (points.Count > 1)
            {
                Point start = t.Transform(points[0]);
                Point point = start;
                // Each segment is drawn as its own line, so a custom end cap, when set, marks the
                // end of every segment rather than only the last one.
                for (int i = 1; i < points.Count; i++)
                {
                    Point next = t.Transform(points[i]);
                    g.DrawLine(pen, point, next);
                    point = next;
                }
                if (closed)
                    g.DrawLine(pen, point, start);
            }
            if (points.Count > 0)
            {
                // A 5-pixel square, scaled by the DPI factor, marks the start point. It is drawn
                // for a lone point, which has no segment, or when vertices are visible.
                if (points.Count == 1 || PointsVisible(t))
                {
                    Point p = t.Transform(points[0]);
                    g.FillRectangle(pen.Brush,
                        p.X - 2.5f*HighDPIHelper.RelativeDPI,
                        p.Y - 2.5f*HighDPIHelper.RelativeDPI,
                        5f*HighDPIHelper.RelativeDPI,
                        5f*HighDPIHelper.RelativeDPI);
                }
            }
        }

        #region Axis primitive
        string IAxisPrimitive.Name
        {
            get { return "Path"; }
        }

        void IAxisPrimitive.Paint(Graphics g, Pen pen, PreviewTransform t)
        {
            // As an axis, the points are drawn as one polyline or polygon, so the pen's line join
            // applies at corners, such as the round join of the fitting field band. One point
            // falls back to the square marker, and an empty path draws nothing.
            if (points.Count > 1)
            {
                Point[] screenPoints = new Point[points.Count];
                for (int i = 0; i < points.Count; i++) screenPoints[i] = t.Transform(points[i]);
                if (closed) g.DrawPolygon(pen, screenPoints);
                else g.DrawLines(pen, screenPoints);
            }
            else Draw(g, pen, t);
        }

        float IAxisPrimitive.Length
        {
            get { return length; }
        }

        IEnumerable<AxisSegment> IAxisPrimitive.Segments
        {
            get
            {
                // The list is built once per load, with one entry per segment, including the
                // closing segment when closed; the modulo maps that segment's end back to the
                // first point. For (0,0), (3,4), (3,10) open, this gives centre (1.5, 2) at
                // position 2.5 with length 5, and centre (3, 7) at position 8 with length 6.
                if (segmentCenters == null)
                {
                    segmentCenters = new List<AxisSegment>();
                    float position = 0;
                    for (int i = 0; i < (closed ? points.Count : points.Count - 1); i++)
                    {
                        var length = TallaRo.Geometry.PointToPointDistance(points[i], points[(i + 1) % points.Count]);
                        segmentCenters.Add(new AxisSegment(new PointF((points[i].X + points[(i + 1) % points.Count].X)/ 2,
                            (points[i].Y + points[(i + 1) % points.Count].Y) / 2), position + length/2, length));
                        position += length;
                    }
                }
                return segmentCenters;
            }
        }

        float IAxisPrimitive.GetPerpendicularLineAngleAtPoint(PointF point)
        {
            // First case: the point lies within 0.001 of a vertex with two neighbours, which is
            // every vertex of a closed path and every vertex except the two ends of an open one.
            // The result averages the FindAngle values from both neighbours to that vertex.
            for (int i = (closed ? 0 : 1); i < points.Count - (closed ? 0 : 1); i++)
            {
                if (TallaRo.Geometry.PointToPointDistance(points[i%points.Count], point) < 0.001)
                {
                    int previous = (i + 1)%points.Count;
                    int next = (i - 1)%points.Count;
                    // C# keeps the sign of the dividend in %, so at i = 0 the expression gives −1,
                    // which is wrapped to the last index.
                    if (next < 0) next = points.Count - 1;
                    return (float) ((TallaRo.Geometry.FindAngle(points[next], points[i%points.Count]) +
                                     TallaRo.Geometry.FindAngle(points[previous], points[i%points.Count]))/2);
                }
            }

            // Second case: the point lies on a segment, such as the midpoints
            // FittingFieldPrimitive passes in. The result is that segment's FindAngle plus π/2.
            for (int i = 0; i < points.Count - (closed ? 0 : 1); i++)
            {
                if (TallaRo.Geometry.PointToSegmentDistance(points[i % points.Count], points[(i + 1) % points.Count], point) <= 0.001)
                {
                    return (float)(TallaRo.Geometry.FindAngle(points[i % points.Count], points[(i + 1) % points.Count]) + System.Math.PI / 2);
                }
            }

            // The last checks handle the two end points of the path. If nothing matches, NaN is
            // returned and the caller skips the marker.
            if (TallaRo.Geometry.PointToPointDistance(points[points.Count - 1], point) <= 0.001)
                return (float)(TallaRo.Geometry.FindAngle(points[points.Count - 2], points[points.Count - 1]) + System.Math.PI / 2);
            if (TallaRo.Geometry.PointToPointDistance(points[0], point) <= 0.001)
                return (float)(TallaRo.Geometry.FindAngle(points[0], points[1]) + System.Math.PI / 2);
            return float.NaN;
        }

        PointF IAxisPrimitive.GetPointAt(float distance)
        {
            // Walks the segments, accumulating length, until it finds the one that contains
            // distance. It then moves the remaining distance from that segment's start in the
            // direction of the segment's FindAngle. For the example path, distance 8 falls in the
            // second segment, 3 units past (3,4).
            float position = 0;
            for (int i = 0; i < (closed ? points.Count : points.Count - 1); i++)
            {
                var length = TallaRo.Geometry.PointToPointDistance(points[i], points[(i + 1) % points.Count]);
                if (distance <= position + length)
                {
                    double angle = TallaRo.Geometry.FindAngle(points[i], points[(i + 1) % points.Count]);
                    double x = (distance - position)*System.Math.Cos(angle);
                    double y = (distance - position)*System.Math.Sin(angle);
                    return new PointF((float)(points[i].X + x), (float)(points[i].Y + y));
                }
                position += length;
            }
            // A distance beyond the total length, or an empty path, yields a point with NaN
            // coordinates.
            return new PointF(float.NaN, float.NaN);
        }

        RectangleF IAxisPrimitive.CalculateBoundingBox(float width)
        {
            // The cached box, already padded by half a unit, grows by half the width on every
            // side; width 10 adds 5 per side.
            var box = boundingBox;
            box.Inflate(width/2, width/2);
            return box;
        }

        bool IAxisPrimitive.HitTest(float width, double x, double y, double tolerance)
        {
            if (points == null || points.Count < 2) return false;

            // The hit zone is half the field width or the tolerance, whichever is larger; width 10
            // with tolerance 2 gives 5.
            double area = Math.Max(width/2, tolerance);
            if (x < boundingBox.Left - area || y < boundingBox.Top - area
                || x > boundingBox.Right + area || y > boundingBox.Bottom + area)
                return false;

            if (closed)
            {
                for (int i = 1; i < points.Count; i++)
                {
                    if (Segment2DPrimitive.Segment2DHitTest(points[i - 1], points[i], x, y, area, area, area)) return true;
                }
                if (Segment2DPrimitive.Segment2DHitTest(points[points.Count - 1], points[0], x, y, area, area, area)) return true;
            }
            else
            {
                for (int i = 1; i < points.Count; i++)
                {
                    // The sixth argument is 0 only for the first segment and the seventh only for
                    // the last. The two outer ends of an open path therefore get different
                    // arguments from the inner joints and from a closed path, which passes area
                    // throughout.
                    if (Segment2DPrimitive.Segment2DHitTest(
                        points[i - 1], points[i], x, y, area,
                        (i > 1) ? area : 0, (i + 1 < points.Count) ? area : 0)) return true;
                }
            }
            return false;
        }
        #endregion
    }
}

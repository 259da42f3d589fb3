/*
 * Provides plane geometry on float points for drawing and snapping: distances, projections, line
 * intersection, angle normalization and 15-degree snapping, arc and rectangle bounds, rotation and
 * points on an ellipse. A Line is treated as the coefficients of A·x + B·y + C = 0. Near-zero
 * tests use the absolute tolerance EPS, so results depend on coordinate scale. SnapAngles combines
 * line construction, intersection and projection to pull a point onto 15-degree directions from
 * two anchors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo
{
    public static partial class Geometry
    {
        /// <summary>
        /// Absolute tolerance for treating coefficients, determinants and coordinate differences as
        /// zero; it is not scaled to the size of the values compared.
        /// </summary>
        public const float EPS = 1e-3f;

        /// <summary>
        /// None means parallel distinct lines, Unknown means the lines coincide, and Point means a
        /// single crossing was written out.
        /// </summary>
        public enum LinesIntersectionResult
        {
            None = 0,
            Unknown = 1,
            Point = 2,
        }

        public static float PointToPointDistance(this PointF p1, PointF p2)
        {
            return (float) Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
        }

        public static float PointToPointDistanceM(PointF p1, PointF p2)
        {
            return Math.Abs(p1.X - p2.X) + Math.Abs(p1.Y - p2.Y);
        }

        /// <summary>
        /// Returns the perpendicular distance when the projection lands on the segment, and
        /// positive infinity otherwise. A projection counts as on the segment if it is within 0.01
        /// (Manhattan) of either end or inside the segment's bounding box. For (0,0)-(10,0), point
        /// (5,3) projects to (5,0) and gives 3, while (12,3) projects outside the box and gives
        /// infinity.
        /// </summary>
        public static float PointToSegmentDistance(PointF pa, PointF pb, PointF point)
        {
            PointF projection = PointProjectionOntoLine(pa, pb, point);

            const float epsilon = 0.01f;

            if (PointToPointDistanceM(pa, projection) < epsilon
                || PointToPointDistanceM(pb, projection) < epsilon
                || (projection.X >= Math.Min(pa.X, pb.X) && projection.X <= Math.Max(pa.X, pb.X) &&
                    projection.Y >= Math.Min(pa.Y, pb.Y) && projection.Y <= Math.Max(pa.Y, pb.Y)))
            {
                return PointToLineDistance(pa, pb, point);
            }

            return float.PositiveInfinity;
        }


        /// <summary>
        /// Cramer's rule: D is the determinant, and Dx and Dy are the numerators for x and y. D
        /// near zero means parallel lines, and near-zero Dx and Dy as well mean they coincide. In
        /// those cases intersection stays PointF.Empty.
        /// </summary>
        public static LinesIntersectionResult GetLinesIntersection(Line line1, Line line2, out PointF intersection)
        {
            intersection = PointF.Empty;

            float D = (line1.A * line2.B) - (line2.A * line1.B);
            float Dx = (-line1.C * line2.B + line2.C * line1.B);
            float Dy = (-line1.A * line2.C + line2.A * line1.C);

            if (Math.Abs(D) > EPS)
            {
                intersection = new PointF(Dx / D, Dy / D);
                return LinesIntersectionResult.Point;
            }

            if (Math.Abs(Dx) < EPS && Math.Abs(Dy) < EPS)
            {
                return LinesIntersectionResult.Unknown;
            }

            return LinesIntersectionResult.None;
        }

        /// <summary>
        /// Chooses C so both points satisfy A·x + B·y + C = 0; for (0,0) and (2,2) this gives A =
        /// -2, B = 2, C = 0. Equal points give A = B = 0, a degenerate line.
        /// </summary>
        public static Line GetTwoPointsLine(PointF pa, PointF pb)
        {
            return new Line(-(pb.Y - pa.Y), pb.X - pa.X, - pa.Y * (pb.X - pa.X) + pa.X * (pb.Y - pa.Y));
        }

        public static float PointToLineDistance(PointF pa, PointF pb, PointF point)
        {
            return PointToLineDistance(GetTwoPointsLine(pa, pb), point);
        }

        /// <summary>
        /// Horizontal and vertical lines measure from their constant coordinate, -C/B or -C/A.
        /// Other lines use |A·x + B·y + C| / √(A² + B²). A degenerate line yields positive
        /// infinity.
        /// </summary>
        public static float PointToLineDistance(Line line, PointF point)
        {
            if (Math.Abs(line.A) < EPS && Math.Abs(line.B) < EPS)
            {
                return float.PositiveInfinity;
            }

            if (Math.Abs(line.A) < EPS)
            {
                return (float)Math.Abs((-line.C / line.B) - point.Y);
            }

            if (Math.Abs(line.B) < EPS)
            {
                return (float)Math.Abs((-line.C / line.A) - point.X);
            }

            return (float)(Math.Abs(line.A * point.X + line.B * point.Y + line.C) / Math.Sqrt(line.A * line.A + line.B * line.B)); 
        }

        /// <summary>
        /// Writes the line as y = k·x + b and meets it with the perpendicular through point, of
        /// slope -1/k, so x = (y₀ + x₀/k - b) / (k + 1/k). For y = x and point (2,0) this is 2/2 =
        /// 1, giving (1,1). Axis-parallel lines are handled first so k is neither zero nor
        /// infinite.
        /// </summary>
        public static PointF PointProjectionOntoLine(Line line, PointF point)
        {
            if (Math.Abs(line.A) < EPS && Math.Abs(line.B) < EPS)
            {
                throw new ArgumentException("Invalid line (A = 0 and B = 0)");
            }

            if (Math.Abs(line.B) < EPS)
            {
                return new PointF((float)(-line.C / line.A), (float)point.Y);
            }

            if (Math.Abs(line.A) < EPS)
            {
                return new PointF((float)point.X, (float)(-line.C / line.B));
            }
            
            float k = (-line.A / line.B);
            float b = (-line.C / line.B);

            float px = (float)((point.Y + (1f / k) * point.X - b) / (k + (1f / k)));
            float py = (float)(k * px + b);

            return new PointF(px, py);
        }

        /// <summary>
        /// Same construction from two points. A near-vertical pair keeps pa.X and a near-horizontal
        /// pair keeps pa.Y, so identical points return (pa.X, point.Y) rather than throwing.
        /// </summary>
        public static PointF PointProjectionOntoLine(PointF pa, PointF pb, PointF point)
        {
            if (Math.Abs(pb.X - pa.X) < EPS)
            {
                return new PointF(pa.X, point.Y);
            }

            if (Math.Abs(pb.Y - pa.Y) < EPS)
            {
                return new PointF(point.X, pa.Y);
            }

            float A = -(pb.Y - pa.Y);
            float B = pb.X - pa.X;
            float C = -pa.Y * (pb.X - pa.X) + pa.X * (pb.Y - pa.Y);

            float k = (-A / B);
            float b = (-C / B);

            float px = (float) ((point.Y + (1f/k) * point.X - b) / (k + (1f / k)));
            float py = k * px + b;

            return new PointF(px, py);
        }

        /// <summary>
        /// Moves projectionPoint by distance along the line's normal, so the sign of distance picks
        /// the side. atan(-A/B) is the line's direction, and subtracting π/2 turns it to the
        /// normal.
        /// </summary>
        public static PointF GetLineNeighbourhoodPoint(Line line, PointF projectionPoint, float distance)
        {
            if (Math.Abs(line.B) < EPS)
            {
                return new PointF(projectionPoint.X + distance, projectionPoint.Y);
            }

            if (Math.Abs(line.A) < EPS)
            {
                return new PointF(projectionPoint.X, projectionPoint.Y + distance);
            }

            float lineAngle = (float)(Math.Atan(-line.A / line.B) - Math.PI / 2);

            return new PointF(
                (float)(projectionPoint.X + distance * Math.Cos(lineAngle)), 
                (float)(projectionPoint.Y + distance * Math.Sin(lineAngle))
                );
        }

        /// <summary>
        /// Subtracts whole turns to land in [0, 2π). For -π/2, floor(-0.25) = -1, so 2π is added to
        /// give 3π/2.
        /// </summary>
        public static double ReduceAngle(double angle)
        {
            return (angle - Math.Floor(angle / 2 / Math.PI) * 2 * Math.PI);
        }

        public static double NormalizeAngle(double angle)
        {
            return ReduceAngle(ReduceAngle(angle) + 2 * Math.PI);
        }

        public static float NormalizeAngleDeg(float angle) // [0, 360)
        {
            // For example, -30 gives -30 + 360 = 330, and 725 gives 5.
            return (float) (angle - Math.Floor(angle / 360) * 360);
        }

        /// <summary>
        /// Atan2's range (-π, π] is shifted into [0, 2π). Points closer than EPS on both axes
        /// return 0.
        /// </summary>
        public static double FindAngle(PointF endpoint, PointF sidepoint)
        {
            double x = sidepoint.X - endpoint.X;
            double y = sidepoint.Y - endpoint.Y;

            if (Math.Abs(x) < EPS && Math.Abs(y) < EPS)
            {
                return 0.0;
            }

            double angle = Math.Atan2(y, x);

            if (Double.IsNaN(angle))
            {
                return 0.0;
            }

            if (angle < 0.0)
            {
                angle += 2 * Math.PI;
            }

            return angle;
        }

        /// <summary>
        /// Rounds to the nearest multiple of π/12 (15°): 0.3 rad is 1.146 steps, so it snaps to
        /// π/12. Angles just under 2π can round up to exactly 2π.
        /// </summary>
        public static double FindAndSnapAngle(PointF endpoint, PointF sidepoint, bool snap)
        {
            double angle = FindAngle(endpoint, sidepoint);

            if (snap)
            {
                angle = (Math.PI * 15 / 180) * Math.Round(angle / (Math.PI * 15 / 180));
            }

            return angle;
        }

        /// <summary>
        /// Snaps only while Control alone is held, because the modifier state must equal
        /// Keys.Control exactly.
        /// </summary>
        public static double FindAndSnapAngle(PointF endpoint, PointF sidepoint)
        {
            return FindAndSnapAngle(endpoint, sidepoint, Control.ModifierKeys == Keys.Control);
        }

        /// <summary>
        /// Moves sidepoint to its perpendicular foot on the line through angleEndpoint at the
        /// snapped angle. Equal X returns sidepoint untouched. Snapped vertical and horizontal
        /// angles copy one coordinate from the endpoint instead of using an unbounded or zero
        /// tangent.
        /// </summary>
        public static PointF SnapToAngle(PointF angleEndpoint, PointF angleSidepoint)
        {
            if (angleSidepoint.X == angleEndpoint.X)
            {
                return angleSidepoint;
            }

            double angle = FindAndSnapAngle(angleEndpoint, angleSidepoint, true);

            if (Math.Abs(angle - (Math.PI / 2)) < EPS || Math.Abs(angle - (3 * Math.PI / 2)) < EPS)
            {
                return new PointF(angleEndpoint.X, angleSidepoint.Y);
            }

            if (Math.Abs(angle) < EPS || Math.Abs(angle - Math.PI) < EPS)
            {
                return new PointF(angleSidepoint.X, angleEndpoint.Y);
            }

            // The line through the endpoint is y = tg·x + ca, and x2 is the same
            // perpendicular-foot formula as PointProjectionOntoLine multiplied through by k.
            float tg = (float)Math.Tan(angle);
            float ca = angleEndpoint.Y - angleEndpoint.X * tg; 
            float x2 = tg / (tg * tg + 1) * (angleSidepoint.Y + angleSidepoint.X / tg - ca);

            return new PointF(x2, tg * x2 + ca);
        }

        /// <summary>
        /// Picks the crossing of a 15-degree direction through p1 with one through p2 nearest to
        /// snappingPoint. If that crossing is farther than snappingDistance, the projection onto
        /// the nearest of the 24 lines replaces it, but only when that line is closer than the
        /// crossing.
        /// </summary>
        public static PointF SnapAngles(PointF p1, PointF p2, PointF snappingPoint, float snappingDistance)
        {            
            // Twelve directions from 0° up to 165° in 15-degree steps cover every line direction
            // at this spacing. Index 0 is horizontal and index 6 (90°) is vertical.
            Line[] lines1 = new Line[12];
            Line[] lines2 = new Line[12];

            for (int i = 0; i < lines1.Length; i++)
            {
                if (i == 0)
                {
                    lines1[i] = new Line(0, 1, -p1.Y);
                    lines2[i] = new Line(0, 1, -p2.Y);
                }
                else if (i == 6)
                {
                    lines1[i] = new Line(1, 0, -p1.X);
                    lines2[i] = new Line(1, 0, -p2.X);
                }
                else
                {
                    // y - p.Y = tan·(x - p.X) rewritten as tan·x - y + (p.Y - tan·p.X) = 0.
                    float tan = (float)Math.Tan(i * Math.PI / 12);
                    lines1[i] = new Line(tan, -1, -tan * p1.X + p1.Y);
                    lines2[i] = new Line(tan, -1, -tan * p2.X + p2.Y);
                }
            }

            List<PointF> points = new List<PointF>();

            for (int i = 0; i < lines1.Length; i++)
            {
                for (int j = 0; j < lines2.Length; j++)
                {
                    // Tangents at 15-degree steps differ by far more than EPS, so d is near zero
                    // only when i equals j. Such parallel lines coincide when their C terms match,
                    // and the snapping point's projection onto line p1-p2 is then taken as the
                    // crossing.
                    float d = lines1[i].A * lines2[j].B - lines2[j].A * lines1[i].B;
                    if (Math.Abs(d) < EPS)
                    {
                        if (Math.Abs(lines1[i].C - lines2[j].C) < EPS)
                        {
                            points.Add(PointProjectionOntoLine(p1, p2, snappingPoint));
                        }
                    }
                    else
                    {
                        points.Add(new PointF(
                            (-lines1[i].C * lines2[j].B + lines2[j].C * lines1[i].B) / d,
                            (-lines1[i].A * lines2[j].C + lines2[j].A * lines1[i].C) / d));
                    }
                }
            }

            PointF result = snappingPoint;
            float minDist = float.PositiveInfinity;

            foreach (PointF p in points)
            {
                float dist = PointToPointDistance(snappingPoint, p);
                if (dist < minDist)
                {
                    minDist = dist;
                    result = p;
                }
            }

            if (minDist > snappingDistance)
            {
                foreach (Line line in lines1.Concat(lines2))
                {
                    float dist = PointToLineDistance(line, snappingPoint);
                    if (dist < minDist)
                    {
                        minDist = dist;
                        result = PointProjectionOntoLine(line, snappingPoint);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Grows rect just enough to contain point. The starting rectangle always contributes its
        /// own corners.
        /// </summary>
        public static RectangleF UnionRect(this RectangleF rect, PointF point)
        {
            return RectangleF.FromLTRB(
                Math.Min(rect.Left, point.X),
                Math.Min(rect.Top, point.Y),
                Math.Max(rect.Right, point.X),
                Math.Max(rect.Bottom, point.Y));
        }

        public static RectangleF UnionRect(this RectangleF rect, RectangleF rect2)
        {
            return RectangleF.FromLTRB(
                Math.Min(rect.Left, rect2.Left),
                Math.Min(rect.Top, rect2.Top),
                Math.Max(rect.Right, rect2.Right),
                Math.Max(rect.Bottom, rect2.Bottom));
        }

        /// <summary>
        /// Mirrors a negative sweep so the test always runs toward increasing angles, and norm +
        /// 360 covers wrap-around past 0. For angle 0, start 300, sweep 90: norm = -300 and -300 +
        /// 360 = 60 ≤ 90, so true. Correct answers need angle and startAngle within [0, 360).
        /// </summary>
        public static bool IsAngleInSweepRangeDeg(float angle, float startAngle, float sweepAngle)
        {
            float norm = angle - startAngle;

            if (sweepAngle < 0)
            {
                sweepAngle = -sweepAngle;
                norm = -norm;
            }

            if (sweepAngle >= 360 || (norm >= 0 && norm <= sweepAngle) || norm + 360 <= sweepAngle)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// An arc's extremes are its endpoints or the axis points (0°, 90°, 180°, 270°) it passes,
        /// so those are unioned along with the middle point. A radius or sweep below 1e-6 returns
        /// RectangleF.Empty.
        /// </summary>
        public static RectangleF GetArcBoundingBox(PointF center, float radius, float startAngle, float sweepAngle)
        {
            if (radius < 1e-6 || Math.Abs(sweepAngle) < 1e-6)
            {
                return RectangleF.Empty;
            }

            startAngle = NormalizeAngleDeg(startAngle);

            double angle = startAngle * Math.PI / 180;
            PointF p = new PointF((float)(center.X + radius * Math.Cos(angle)), (float)(center.Y + radius * Math.Sin(angle)));

            RectangleF rect = new RectangleF(p, SizeF.Empty);

            double angle2 = (startAngle + 0.5 * sweepAngle) * Math.PI / 180;
            PointF p2 = new PointF((float)(center.X + radius * Math.Cos(angle2)), (float)(center.Y + radius * Math.Sin(angle2)));
            rect = UnionRect(rect, p2);

            double angle3 = (startAngle + sweepAngle) * Math.PI / 180;
            PointF p3 = new PointF((float)(center.X + radius * Math.Cos(angle3)), (float)(center.Y + radius * Math.Sin(angle3)));
            rect = UnionRect(rect, p3);

            if (IsAngleInSweepRangeDeg(0, startAngle, sweepAngle)) { rect = UnionRect(rect, new PointF(center.X + radius, center.Y)); }
            if (IsAngleInSweepRangeDeg(90, startAngle, sweepAngle)) { rect = UnionRect(rect, new PointF(center.X, center.Y + radius)); }
            if (IsAngleInSweepRangeDeg(180, startAngle, sweepAngle)) { rect = UnionRect(rect, new PointF(center.X - radius, center.Y)); }
            if (IsAngleInSweepRangeDeg(270, startAngle, sweepAngle)) { rect = UnionRect(rect, new PointF(center.X, center.Y - radius)); }

            return rect;
        }

        /// <summary>
        /// Unions from the first rectangle onward, and an empty sequence gives the all-zero default
        /// Rectangle. The sequence is enumerated twice, by FirstOrDefault and by Skip.
        /// </summary>
        public static Rectangle GetBoundingRectangle(IEnumerable<Rectangle> rectangles)    
        {
            var bRect = rectangles.FirstOrDefault();

            foreach (var rectangle in rectangles.Skip(1))
            {
                bRect = Rectangle.Union(bRect, rectangle);
            }

            return bRect;
        }

        /// <summary>
        /// Matrix.Rotate takes degrees and, in the default prepend order, applies before the
        /// translation. The corners therefore turn about the top-left and then move to (x, y),
        /// returned as top-left, top-right, bottom-right, bottom-left.
        /// </summary>
        public static PointF[] GetRectangleCorners(float x, float y, float angle, float width, float height)
        {
            PointF[] points = new PointF[4] { PointF.Empty, new PointF(width, 0), new PointF(width, height), new PointF(0, height) };

            using (Matrix transform = new Matrix())
            {
                transform.Translate(x, y);
                transform.Rotate(angle);
                transform.TransformPoints(points);
            }

            return points;
        }

        public static RectangleF GetCircleBoundingRectangle(float x, float y, float radius)
        {
            return new RectangleF(x - radius, y - radius, radius * 2, radius * 2);
        }

        public static RectangleF GetCircleBoundingRectangle(this Point center, float radius)
        {
            return GetCircleBoundingRectangle(center.X, center.Y, radius);
        }

        public static RectangleF GetCircleBoundingRectangle(this PointF center, float radius)
        {
            return GetCircleBoundingRectangle(center.X, center.Y, radius);
        }

        public static PointF Add(this PointF p1, PointF p2)
        {
            return new PointF(p1.X + p2.X, p1.Y + p2.Y);
        }

        /// <summary>
        /// Standard rotation by angle radians about (ox, oy); (1, 0) about the origin by π/2 gives
        /// (0, 1).
        /// </summary>
        public static PointF RotatePoint(float x, float y, float ox, float oy, float angle)
        {
            float dx = x - ox;
            float dy = y - oy;

            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);

            return new PointF(ox + dx * cos - dy * sin, oy + dy * cos + dx * sin);
        }

        public static PointF RotatePoint(float x, float y, float angle)
        {
            return RotatePoint(x, y, 0, 0, angle);
        }

        public static float DegToRad(float degree)
        {
            return (float)(2 * Math.PI * degree / 360);
        }

        public static float RadToDeg(float radians)
        {
            return (float)(radians / Math.PI * 180);
        }

        /// <summary>
        /// Finds where a ray at angle degrees meets an axis-aligned ellipse with half-axes a on X
        /// and b on Y. Magnitudes come from tan, and the quadrant tests restore signs: X is
        /// negative strictly between 90° and 270°, and Y is negative above 180°. For a = 2, b = 1
        /// at 45°, x = y = 2/√5 ≈ 0.894. At 0°, b²/tan² is infinite in double arithmetic, so y is
        /// 0.
        /// </summary>
        public static PointF PointOnEllipse(float a, float b, float angle)
        {
            angle = NormalizeAngleDeg(angle);

            double tan = Math.Tan(DegToRad(angle));
            double x = a * b / Math.Sqrt(b * b + a * a * tan * tan);
            double y = a * b / Math.Sqrt(a * a + b * b / (tan * tan));

            if (angle > 90 && angle < 270)
            {
                x = -x;
            }

            if (angle > 180)
            {
                y = -y;
            }

            return new PointF((float)x, (float)y);
        }
    }
}

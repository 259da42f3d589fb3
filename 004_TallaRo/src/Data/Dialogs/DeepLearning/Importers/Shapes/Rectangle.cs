/*
 * A four-point polygon that can also be returned as an oriented rectangle. It picks the origin
 * corner and the order of the sides from the winding of the first three points.
 */
using System.Diagnostics;

using BravaRex;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes
{
    [DebuggerDisplay("Rectangle points: {points.Count}")]
    class Rectangle : Polygon
    {
        public override ShapeCompatibility ShapeCompatibility => base.ShapeCompatibility | ShapeCompatibility.Rectangle;

        /// <summary>
        /// Cross product of a→b and a→c; its sign gives the winding direction.
        /// </summary>
        private float det(Point2D a, Point2D b, Point2D c)
        {
            return (b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y);
        }

        public override Rectangle2D GetRectangle()
        {
            // For (0,0),(4,0),(4,2),(0,2), det = 4·2 − 4·0 = 8, so the origin is (0,0), the sides
            // are 4 and 2, and the orientation comes from (0,0)→(4,0). A negative det uses points
            // 1, 0 and 2, so points[3] is read only when det ≥ 0.
            float det = this.det(points[0], points[1], points[2]);
            int firstIdx = 0;
            int secondIdx = 1;
            int cornerIdx = 3;
            if (det < 0)
            {
                firstIdx = 1;
                secondIdx = 0;
                cornerIdx = 2;
            }
            var firstSide = Geometry.PointToPointDistance(points[firstIdx].ToPointF(), points[secondIdx].ToPointF());
            var secondSide = Geometry.PointToPointDistance(points[firstIdx].ToPointF(), points[cornerIdx].ToPointF());

            float orientation;
            BravaRexKit.AVL.SegmentOrientation(new Segment2D(points[firstIdx], points[secondIdx]), AngleRange._0_360, out orientation); ;
            return new Rectangle2D(points[firstIdx], orientation, firstSide, secondSide);

        }
    }
}

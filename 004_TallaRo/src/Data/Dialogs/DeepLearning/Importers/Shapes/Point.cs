/*
 * Wraps one parsed coordinate as an imported shape. It reports only Point compatibility, and
 * GetPoint returns the stored Point2D. ShapesFactory creates one for a POINT and one for each
 * MULTIPOINT member.
 */
using System.Diagnostics;

using BravaRex;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes
{
    [DebuggerDisplay("{point}")]
    class Point : IImportedShape
    {
        Point2D point;

        public Point(Point2D point)
        {
            this.point = point;
        }

        public ShapeCompatibility ShapeCompatibility => ShapeCompatibility.Point;

        public bool GetBool()
        {
            throw new System.NotImplementedException();
        }

        public Path GetPath()
        {
            throw new System.NotImplementedException();
        }

        public Point2D GetPoint()
        {
            return point;
        }

        public Region GetRegion(int width, int height)
        {
            throw new System.NotImplementedException();
        }

        public Rectangle2D GetRectangle()
        {
            throw new System.NotImplementedException();
        }
    }
}

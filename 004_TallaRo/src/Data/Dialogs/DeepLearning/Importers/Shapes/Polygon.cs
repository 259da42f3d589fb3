/*
 * Stores an outline's points in order and offers them as a path or a raster region. The points
 * list is protected, so Rectangle can read it to build its rectangle.
 */
using System.Collections.Generic;

using BravaRex;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes
{
    [System.Diagnostics.DebuggerDisplay("Polygon points: {points.Count}")]
    class Polygon : IImportedShape
    {
        protected List<Point2D> points = new List<Point2D>();

        /// <summary>
        /// Virtual so that subclasses can add their own flags to Path and Raster.
        /// </summary>
        public virtual ShapeCompatibility ShapeCompatibility => ShapeCompatibility.Path | ShapeCompatibility.Raster;

        public void AddPoint(Point2D point)
        {
            points.Add(point);
        }

        public bool GetBool()
        {
            throw new System.NotImplementedException();
        }

        public Path GetPath()
        {
            return new Path(this.points, true);
        }

        public Point2D GetPoint()
        {
            throw new System.NotImplementedException();
        }

        public Region GetRegion(int width, int height)
        {
            // The temporary path is disposed after rasterizing; the returned region belongs to the
            // caller.
            using(var p = GetPath())
            {
                Region reg = new Region();
                BravaRexKit.AVL.CreatePolygonRegion_Bresenham(p, width, height, reg);
                return reg;
            }
        }

        public virtual Rectangle2D GetRectangle()
        {
            throw new System.NotImplementedException();
        }
    }
}

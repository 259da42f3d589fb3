/*
 * Holds a polyline as an ordered list of points, which can be returned either as a path or as a
 * raster region. ShapesFactory builds one from each LINESTRING and from each MULTILINESTRING
 * member by calling AddPoint for each coordinate in order.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using BravaRex;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes
{
    [DebuggerDisplay("Line points {points.Count}")]
    class Line : IImportedShape
    {
        private List<Point2D> points = new List<Point2D>();

        public void AddPoint(Point2D point)
        {
            points.Add(point);
        }

        public ShapeCompatibility ShapeCompatibility => ShapeCompatibility.Path | ShapeCompatibility.Raster;

        public bool GetBool()
        {
            throw new System.NotImplementedException();
        }

        public Path GetPath()
        {
            return new Path(points, false);
        }

        public Point2D GetPoint()
        {
            throw new System.NotImplementedException();
        }

        public Region GetRegion(int width, int height)
        {
            var region = new Region(width, height);
            // With no points, the result is an empty region of the requested size. A single point
            // also gives an empty region, because Skip(1) leaves nothing to loop over.
            if(!points.Any())
            {
                return region;
            }
            // Both scratch regions are disposed when the loop ends; only the returned region
            // passes to the caller.
            using(Region temporaryRegion = new Region(width, height))
            using(Region outputRegion = new Region(width, height))
            {
                Point2D lastPoint = points.First();
                foreach(Point2D p in points.Skip(1))
                {
                    // Rasterizes the segment between each pair of consecutive points, so four
                    // points give three segments.
                    BravaRexKit.AVL.CreateSegmentRegion(new Segment2D(lastPoint, p), 1, width, height, false, temporaryRegion);
                    BravaRexKit.AVL.RegionUnion(region, temporaryRegion, outputRegion);
                    // The union goes into a separate output region, and region is then reset from
                    // it so the next segment adds to the running result.
                    region.Reset(outputRegion);
                    lastPoint = p;
                }
            }
            return region;
        }

        public Rectangle2D GetRectangle()
        {
            throw new System.NotImplementedException();
        }
    }

}

/*
 * Groups several polygon rings and offers them only as a raster. ShapesFactory adds one plain
 * Polygon per ring whenever a polygon has more than one ring, or when the requested type is
 * MultiPolygon.
 */
using System.Collections.Generic;
using System.Linq;

using BravaRex;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes
{
    class MultiPolygon : IImportedShape
    {
        private List<Polygon> polygons = new List<Polygon>();
        public ShapeCompatibility ShapeCompatibility => ShapeCompatibility.Raster;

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
            throw new System.NotImplementedException();
        }

        public Rectangle2D GetRectangle()
        {
            throw new System.NotImplementedException();
        }

        public Region GetRegion(int width, int height)
        {
            Region region = new Region(width, height);
            // The symmetric difference keeps a pixel only if an odd number of rings cover it. For
            // example, with a 10×10 outer ring and a 4×4 hole ring inside it, the 16 hole pixels
            // are dropped and the other 84 stay.
            BravaRexKit.AVL.RegionSymmetricDifference_OfArray(polygons.Select(p => p.GetRegion(width, height)).ToList(), region);
            return region;
        }

        internal void AddPolygon(Polygon polygon)
        {
            polygons.Add(polygon);
        }
    }
}

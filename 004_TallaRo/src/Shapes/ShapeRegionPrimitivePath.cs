/*
 * Carries a path inside a BravaRex.ShapeRegion as its polygon: export wraps the base path data,
 * and import takes the polygon back out for the base Path.
 */
namespace TallaRo.Shapes
{
    internal class ShapeRegionPrimitivePath : Path
    {
        public ShapeRegionPrimitivePath(TallaRo.Data.IDisplay display, bool closed)
            : base(display, closed)
        {
        }

        public override Garmetra.Data Export()
        {
            using (BravaRex.ShapeRegion region = new BravaRex.ShapeRegion())
            {
                // The converted path becomes the region's polygon; the region is disposed once
                // turned back into Garmetra data.
                region.SetPolygon(BravaRex.Garmetra.Convert.ToPath(base.Export(), true));
                return BravaRex.Garmetra.Convert.ToGarmetra(region, true);
            }
        }

        public override void Import(Garmetra.Data data)
        {
            SuspendChangeEvents();
            // Both the region and the polygon taken from it are disposed after the base import.
            using (BravaRex.ShapeRegion shapeRegion = BravaRex.Garmetra.Convert.ToShapeRegion(data, true))
            using (BravaRex.Path polygon = shapeRegion.Polygon)
            {
                base.Import(polygon);
            }
            ResumeChangeEvents(true);
        }
    }
}

/*
 * Carries a circle inside a BravaRex.ShapeRegion: export wraps the base circle data in a region,
 * and import takes the circle back out for the base Circle.
 */
namespace TallaRo.Shapes
{
    internal class ShapeRegionPrimitiveCircle2D : Circle
    {
        public ShapeRegionPrimitiveCircle2D(TallaRo.Data.IDisplay display)
            : base(display)
        {
        }

        public override Garmetra.Data Export()
        {
            using (BravaRex.ShapeRegion region = new BravaRex.ShapeRegion())
            {
                // The region holds only the converted circle and is disposed once turned back into
                // Garmetra data.
                region.Circle = BravaRex.Garmetra.Convert.ToCircle2D(base.Export(), false);
                return BravaRex.Garmetra.Convert.ToGarmetra(region, false);
            }
        }

        public override void Import(Garmetra.Data data)
        {
            SuspendChangeEvents();
            // Change events stay suspended while the region is read and the base import runs.
            using (BravaRex.ShapeRegion shapeRegion = BravaRex.Garmetra.Convert.ToShapeRegion(data, true))
            {
                base.Import(shapeRegion.Circle);
            }
            ResumeChangeEvents(true);
        }
    }
}

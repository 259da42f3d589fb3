/*
 * Carries a ring inside a BravaRex.ShapeRegion: export wraps the base ring data in a region, and
 * import takes the ring back out for the base Ring2D.
 */
namespace TallaRo.Shapes
{
    internal class ShapeRegionPrimitiveRing2D : Ring2D
    {
        public ShapeRegionPrimitiveRing2D(TallaRo.Data.IDisplay display)
            : base(display)
        {
        }

        public override Garmetra.Data Export()
        {
            using (BravaRex.ShapeRegion region = new BravaRex.ShapeRegion())
            {
                // The region holds only the converted ring and is disposed once turned back into
                // Garmetra data.
                region.Ring = BravaRex.Garmetra.Convert.ToRing2D(base.Export(), true);
                return BravaRex.Garmetra.Convert.ToGarmetra(region, true);
            }
        }

        public override void Import(Garmetra.Data data)
        {
            // Change events stay suspended while the region is read and the base import runs.
            SuspendChangeEvents();
            using (BravaRex.ShapeRegion shapeRegion = BravaRex.Garmetra.Convert.ToShapeRegion(data, true))
            {
                BravaRex.Ring2D dataRing = shapeRegion.Ring;
                base.Import(dataRing);
            }
            ResumeChangeEvents(true);
        }
    }
}

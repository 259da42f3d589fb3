/*
 * Carries a rectangle inside a BravaRex.ShapeRegion: export wraps the base rectangle data in a
 * region, and import takes the rectangle back out for the base Rectangle.
 */
namespace TallaRo.Shapes
{
    internal class ShapeRegionPrimitiveRectangle2D : Rectangle
    {
        public ShapeRegionPrimitiveRectangle2D(TallaRo.Data.IDisplay display)
            : base(display)
        {
        }

        public override Garmetra.Data Export()
        {
            using (BravaRex.ShapeRegion region = new BravaRex.ShapeRegion())
            {
                // The region holds only the converted rectangle and is disposed once turned back
                // into Garmetra data.
                region.Rectangle = BravaRex.Garmetra.Convert.ToRectangle2D(base.Export(), false);
                return BravaRex.Garmetra.Convert.ToGarmetra(region, false);
            }
        }

        public override void Import(Garmetra.Data data)
        {
            // Change events stay suspended while the region is read and the base import runs.
            SuspendChangeEvents();
            using (BravaRex.ShapeRegion shapeRegion = BravaRex.Garmetra.Convert.ToShapeRegion(data, true))
            {
                base.Import(shapeRegion.Rectangle);
            }
            ResumeChangeEvents(true);
        }
    }
}

/*
 * Carries an ellipse inside a BravaRex.ShapeRegion: export wraps the base ellipse data in a
 * region, and import takes the ellipse back out for the base Ellipse.
 */
namespace TallaRo.Shapes
{
    internal class ShapeRegionPrimitiveEllipse : Ellipse
    {
        public ShapeRegionPrimitiveEllipse(TallaRo.Data.IDisplay display)
            : base(display)
        {
        }

        public override Garmetra.Data Export()
        {
            using (BravaRex.ShapeRegion region = new BravaRex.ShapeRegion())
            {
                // The region holds only the converted ellipse and is disposed once turned back
                // into Garmetra data.
                region.Ellipse = BravaRex.Garmetra.Convert.ToEllipse2D(base.Export(), true);
                return BravaRex.Garmetra.Convert.ToGarmetra(region, true);
            }
        }

        public override void Import(Garmetra.Data data)
        {
            // Change events stay suspended while the region is read and the base import runs.
            SuspendChangeEvents();
            using (BravaRex.ShapeRegion shapeRegion = BravaRex.Garmetra.Convert.ToShapeRegion(data, true))
            {
                BravaRex.Ellipse2D dataRing = shapeRegion.Ellipse;
                base.Import(dataRing);
            }
            ResumeChangeEvents(true);
        }
    }
}

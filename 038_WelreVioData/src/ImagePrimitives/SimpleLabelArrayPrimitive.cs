/*
 * Base for point-array overlays that add an annotation to each point. The base class draws the
 * points, then a subclass renders its label at the screen position of every finite point,
 * receiving that point's index.
 */
using System.Drawing;
using TallaRo.Data.Visualization;
using BravaRex;
using BravaRex.Garmetra;

namespace WelreVio.Data.ImagePrimitives
{
	internal abstract class SimpleLabelArrayPrimitive: Point2DArrayPrimitive
	{
		protected abstract void RenderAnnotatedPoint(Graphics g, SolidBrush brush, Point position, int i);
		
		protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
		{
			base.Draw(g, color, t);
			
			if (HasNoData || points==null || points.Length<1)
				return;
			using (SolidBrush brush = new SolidBrush(color.Color))
			{
				for (int i = 0; i < pointCount; i++)
				{
					// Non-finite points are skipped; the labels after them are still drawn.
					if (!DataHelper.IsFinite(points[i]))
						continue;
					Point pos = t.Transform(points[i]);
					RenderAnnotatedPoint(g, brush, pos, i);
				}
			}
		}
	}
}

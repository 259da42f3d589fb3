/*
 * Single-point counterpart of SimpleLabelArrayPrimitive: after the base class draws the point, a
 * subclass renders its annotation at the point's screen position, unless the point is not finite.
 */
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data;
using TallaRo.Data.Visualization;
using BravaRex;
using BravaRex.Garmetra;

namespace WelreVio.Data.ImagePrimitives
{
	internal abstract class SimpleLabelPrimitive: Point2DPrimitive
	{
		protected abstract void RenderAnnotatedPoint(Graphics g, SolidBrush brush, Point position);
		
		protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
		{
			base.Draw(g, color, t);
			
			if (HasNoData || !DataHelper.IsFinite(point))
				return;
			Point pos=t.Transform(point);
			using (SolidBrush brush = new SolidBrush(color.Color))
			{
				RenderAnnotatedPoint(g, brush, pos);
			}
		}
	}
}

/*
 * Draws a one-dimensional stripe or gap, given by two endpoints, as a line with a short tick
 * across each end. LoadData accepts either the Stripe1D or the Gap1D type, stores the endpoints
 * and derives a unit normal once. Draw uses that normal to orient the end ticks, and HitTest
 * reuses the segment test of Segment2DPrimitive.
 */
using System;
using System.Drawing;
using TallaRo.Controls;
using TallaRo.Data;
using TallaRo.Data.Visualization;
using WelreVio.Properties;
using BravaRex;
using BravaRex.Garmetra;

namespace WelreVio.Data.ImagePrimitives
{
	internal class Stripe1DPrimitive: BasePrimitive
	{
		public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
		{
			return new Point(t.TransformX(p2.X), t.TransformY(p2.Y));
		}
		
		PointF p1;
		PointF p2;
		PointF normal;
		string primitiveType;

		protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
		{
			if ("Stripe1D".Equals(type.Name))
			{
				Stripe1D s = BravaRex.Garmetra.Convert.ToStripe1D(new IntPtr(data), true);
				p1 = new PointF(s.Point1.X, s.Point1.Y);
				p2 = new PointF(s.Point2.X, s.Point2.Y);
			}
			else if ("Gap1D".Equals(type.Name))
			{
				Gap1D g = BravaRex.Garmetra.Convert.ToGap1D(new IntPtr(data), true);
				p1 = new PointF(g.Point1.X, g.Point1.Y);
				p2 = new PointF(g.Point2.X, g.Point2.Y);
			}
			else
			{
				return false;
			}
			primitiveType = type.Name;
			 
			// compute normal vector ...
			double normalX = -(p2.Y - p1.Y), normalY = p2.X - p1.X;
			// The normal is the direction turned by 90 degrees: p1 (0,0) and p2 (3,4) give (-4,3),
			// whose length is 5, so the normal is (-0.8, 0.6).
			double norm = Math.Sqrt(normalX * normalX + normalY * normalY);
			// Coincident endpoints have no direction, and an empty normal makes the end ticks
			// collapse to points.
			if (norm<1e-5)
				normal=PointF.Empty;
			else
				normal=new PointF((float)(normalX/norm), (float)(normalY/norm));

			return true;
		}

		protected override string GetDetails()
		{
			return string.Format("{0:0.000}; {1:0.000}; {2:0.000}; {3:0.000}", p1.X, p1.Y, p2.X, p2.Y);
		}
		
		protected override RectangleF ComputeBoundingBox()
		{
			if (HasNoData)
				return RectangleF.Empty;
			RectangleF result = new RectangleF(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Abs(p1.X-p2.X), Math.Abs(p1.Y-p2.Y));
			// Padded by 0.25 data units so a degenerate stripe still has an area.
			result.Inflate(0.25f, 0.25f);
			return result;
		}
		
		public override bool HitTest(double x, double y, double tolerance)
		{
			if(HasNoData)
				return false;
			return Segment2DPrimitive.Segment2DHitTest(p1, p2, x, y, tolerance);
		}
		
		protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
		{
			if (HasNoData)
				return;
			
			// Tick half-length is 8 pixels scaled for DPI, and the culling box below is padded by
			// the same amount so ticks near the clip edge are kept.
			float line = 8.0f*HighDPIHelper.RelativeDPI;
			PointF pp1 = (PointF)t.Transform(p1);
			PointF pp2 = (PointF)t.Transform(p2);
			RectangleF bbox = new RectangleF(Math.Min(pp1.X, pp2.X) - line, Math.Min(pp1.Y, pp2.Y) - line, Math.Abs(pp1.X-pp2.X) + line*2, Math.Abs(pp1.Y-pp2.Y) + line*2);
			if (!g.ClipBounds.IntersectsWith(bbox))
				return;
			
			g.DrawLine(color.Pen, pp1, pp2);
			g.DrawLine(color.Pen, pp1.X - normal.X * line, pp1.Y - normal.Y * line, pp1.X + normal.X * line, pp1.Y + normal.Y * line);
			g.DrawLine(color.Pen, pp2.X - normal.X * line, pp2.Y - normal.Y * line, pp2.X + normal.X * line, pp2.Y + normal.Y * line);
		}
	}
}

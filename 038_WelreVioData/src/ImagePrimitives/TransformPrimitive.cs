/*
 * Shows a 2D coordinate system, given by an origin, an angle in degrees and a scale, as a pair of
 * axis arrows. LoadData stores these values and precomputes the sine and cosine that
 * ComputeBoundingBox, HitTest and Draw use for orientation. The scale appears only in GetDetails.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TallaRo.Controls;
using TallaRo.Data;
using TallaRo.Data.Visualization;
using ZENLEVIO.Common;
using BravaRex;
using BravaRex.Garmetra;

namespace WelreVio.Data.ImagePrimitives
{
	internal class TransformPrimitive: BasePrimitive
	{
		public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
		{
			return new Point(t.TransformX(delta.X), t.TransformY(delta.Y));
		}
		
		PointF delta;
		float angle;
		float scale;
		float SIN, COS;

		protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
		{
			if (type.Name != "CoordinateSystem2D")
				return false;

			CoordinateSystem2D p = BravaRex.Garmetra.Convert.ToCoordinateSystem2D(new IntPtr(data), true);
			delta = new PointF(p.Origin.X, p.Origin.Y);
			angle = p.Angle;
			scale = p.Scale;

			// Converts degrees to radians: an angle of 90 gives COS 0 and SIN 1, so the x axis
			// points along +Y.
			double a = 2 * Math.PI * angle / 360;
			COS = (float)Math.Cos(a);
			SIN = (float)Math.Sin(a);

			return true;
		}

		protected override string GetDetails()
		{
			return string.Format("X:{0:0.000}; Y:{1:0.000}; Angle:{2:0.000}; Scale:{3:0.000}", delta.X, delta.Y, angle, scale);

		}

		protected override RectangleF ComputeBoundingBox()
		{
			if (HasNoData)
				return RectangleF.Empty;
			RectangleF result = new RectangleF(delta, SizeF.Empty);
			// The box spans the origin and points 10 data units along each axis, plus a margin of
			// 3.
			result = TallaRo.Geometry.UnionRect(result, new PointF(delta.X + 10*COS, delta.Y + 10*SIN));
			result = TallaRo.Geometry.UnionRect(result, new PointF(delta.X - 10*SIN, delta.Y + 10*COS));
			result.Inflate(3, 3);
			return result;
		}
		
		public override bool HitTest(double x, double y, double tolerance)
		{
			if (HasNoData)
				return false;
			double xx = 6*HighDPIHelper.RelativeDPI, yy = 2*HighDPIHelper.RelativeDPI;
			// Rejects points outside a square around the origin before the rotated test runs.
			if (Math.Abs(x-delta.X) > xx*tolerance || Math.Abs(y-delta.Y) > xx*tolerance)
				return false;
			x -= delta.X;
			y -= delta.Y;
			// Rotates the offset into the frame of the system, so newX runs along its x axis and
			// newY along its y axis.
			double newX = x*COS+y*SIN, newY = y*COS-x*SIN;
			// Near the x axis the point must lie between yy*tolerance behind the origin and
			// xx*tolerance ahead of it; otherwise the same band is tested along the y axis. With
			// DPI factor 1, tolerance 1 and angle 0, offset (5, 0.5) gives newY 0.5 and newX 5,
			// which is within -2 to 6, so it is a hit.
			if (newY >= -tolerance && newY <= tolerance)
				return newX >= tolerance*-yy && newX <= tolerance*xx;
			else
				return newX >= -tolerance && newX <= tolerance && newY >= tolerance*-yy && newY <= tolerance*xx;
		}
		
		/// <summary>
		/// Axis lengths in screen pixels, computed once from the DPI factor when the type is
		/// initialized.
		/// </summary>
		private static readonly int axisLength = (int)(30 * HighDPIHelper.RelativeDPI);
		private static readonly int axisBackLength = (int)(6 * HighDPIHelper.RelativeDPI);
		private static CustomLineCap vectorEndCap = null;
		
		public static CustomLineCap VectorEndCap
		{
			get
			{
				if (vectorEndCap==null)
				{
					// Triangle with its tip at the line end, built once and shared by every
					// instance.
					GraphicsPath path=new GraphicsPath();
					path.AddPolygon(new PointF[]{
						new PointF( 0, 0),
						new PointF( -2,-4),
						new PointF( 2,-4)
					});
					vectorEndCap=new CustomLineCap(path, null);
				}
				return vectorEndCap;
			}
		}
		
		protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
		{
			if (HasNoData)
				return;
			
			PointF d=(PointF)t.Transform(delta);
			PointF d1=new PointF(d.X-COS*axisBackLength, d.Y-SIN*axisBackLength);
			PointF d2=new PointF(d.X +COS*axisLength, d.Y +SIN*axisLength);
			// The y axis is the x axis turned by 90 degrees: (-SIN, COS) ahead of the origin and
			// (SIN, -COS) behind it.
			PointF d3=new PointF(d.X+SIN*axisBackLength, d.Y-COS*axisBackLength);
			PointF d4=new PointF(d.X-SIN*axisLength, d.Y +COS*axisLength);
			HSVColor baseHSV = ComplexColor.RGBToHsv(color.Color);
			// Only the y arrowhead is darkened, to 70 percent brightness; both axis lines use the
			// base color.
			baseHSV.V = baseHSV.V * 0.7f;
			Color yAxisColor = ComplexColor.HSVToRGB(baseHSV);
			using (Pen penX = new Pen(color.Color, color.Pen.Width))
			{
				using (Pen penXEnd = new Pen(color.Color, color.Pen.Width))
				{
					using (Pen penYEnd = new Pen(yAxisColor, color.Pen.Width))
					{
						penXEnd.CustomEndCap = VectorEndCap;
						penYEnd.CustomEndCap = VectorEndCap;
						
						g.DrawLine(penX, d1, d2);
						g.DrawLine(penX, d3, d4);
						// Short 2-pixel stubs past each axis end carry the arrow caps.
						g.DrawLine(penXEnd, d2, new PointF(d2.X + COS*2*HighDPIHelper.RelativeDPI, d2.Y + SIN*2*HighDPIHelper.RelativeDPI));
						g.DrawLine(penYEnd, d4, new PointF(d4.X - SIN*2*HighDPIHelper.RelativeDPI, d4.Y + COS*2*HighDPIHelper.RelativeDPI));
					}
				}
			}
		}
	}
}

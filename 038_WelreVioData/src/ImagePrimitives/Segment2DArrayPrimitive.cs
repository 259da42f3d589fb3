/*
 * Shows an array of 2D line segments as an image overlay. LoadData checks the type, reads the
 * element count and rejects arrays over MaxArraySize. It then converts the raw buffer into a
 * private array of point pairs that the other members read. ComputeBoundingBox, HitTest and Draw
 * share one pattern: a negative FixedIndex means every segment, any other index means only that
 * segment, and an index past the end means nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data;
using TallaRo.Data.Visualization;
using WelreVio.Controls;
using WelreVio.Properties;
using BravaRex;
using BravaRex.Garmetra;

namespace WelreVio.Data.ImagePrimitives
{
	internal class Segment2DArrayPrimitive: BaseArrayPrimitive
	{
		/// <summary>
		/// Endpoints in data coordinates; p2 is the end that gets the arrow cap and the index
		/// label.
		/// </summary>
		private struct Segment2D
		{
			public PointF p1;
			public PointF p2;
		}
		
		private Segment2DArrayPrimitive.Segment2D[] segments;
		
		public override int Count
		{
			get {return segments != null ? segments.Length : 0;}
		}
		
		protected override unsafe bool LoadData(Garmetra.Type type, byte* pointer)
		{
			if (type.Name != "Segment2DArray" ||
			    type.GetRootType().Kind != Garmetra.TypeKind.LIST)
				return false;
			
			// read number of array elements from first 4 bytes of array (Garmetra::Reader class ensures proper little endian type conversion) ...
			int size=new Garmetra.Reader(pointer,int.MaxValue).ReadI32();
			// The count is only used for this limit; the conversion below reads the elements
			// itself.
			if (size>MaxArraySize) // do not display too big arrays, because performance
				return false;
			
			// convert the array ...
			System.Collections.Generic.List<BravaRex.Segment2D> list=new System.Collections.Generic.List<BravaRex.Segment2D>();
			BravaRex.Garmetra.Convert.ToSegment2DList(new IntPtr(pointer), true, list);
			
			// update the internal array ...
			segments=System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(list, s => new Segment2DArrayPrimitive.Segment2D{p1=new PointF(s.Point1.X, s.Point1.Y), p2=new PointF(s.Point2.X, s.Point2.Y)}));
			
			return true;
		}
		
		public override string GetInfo()
		{
			return "["+(segments !=null ? segments .Length : 0)+"]";
		}
		
		protected override RectangleF ComputeBoundingBox()
		{
			if (HasNoData || segments==null || segments.Length==0)
				return RectangleF.Empty;
			
			if (FixedIndex>=0)
			{
				if (FixedIndex>=segments.Length)
					return RectangleF.Empty;
				// Width and height are clamped to 0.001, so a horizontal or vertical segment still
				// yields a non-empty box.
				PointF p1=segments[FixedIndex].p1, p2=segments[FixedIndex].p2;
				return new RectangleF(
					Math.Min(p1.X,p2.X),
					Math.Min(p1.Y,p2.Y),
					Math.Max(0.001f,Math.Abs(p1.X-p2.X)),
					Math.Max(0.001f,Math.Abs(p1.Y-p2.Y))
				);
			}
			else
			{
				float minX=Math.Min(segments[0].p1.X,segments[0].p2.X);
				float maxX=Math.Max(segments[0].p1.X,segments[0].p2.X);
				float minY=Math.Min(segments[0].p1.Y,segments[0].p2.Y);
				float maxY=Math.Max(segments[0].p1.Y,segments[0].p2.Y);
				// The else-if chains work because min never exceeds max, so a value below min
				// cannot also be above max.
				for (int i=1; i<segments.Length; i++)
				{
					if (segments[i].p1.X<minX) minX=segments[i].p1.X; else if (segments[i].p1.X>maxX) maxX=segments[i].p1.X;
					if (segments[i].p2.X<minX) minX=segments[i].p2.X; else if (segments[i].p2.X>maxX) maxX=segments[i].p2.X;
					if (segments[i].p1.Y<minY) minY=segments[i].p1.Y; else if (segments[i].p1.Y>maxY) maxY=segments[i].p1.Y;
					if (segments[i].p2.Y<minY) minY=segments[i].p2.Y; else if (segments[i].p2.Y>maxY) maxY=segments[i].p2.Y;
				}
				return RectangleF.FromLTRB(minX,minY,maxX,maxY);
			}
		}
		
		public override bool HitTest(double x, double y, double tolerance)
		{
			if (HasNoData || segments==null)
				return false;
			if (FixedIndex<0)
			{
				for (int i=0; i<segments.Length; i++)
					if (Segment2DPrimitive.Segment2DHitTest(segments[i].p1, segments[i].p2, x, y, tolerance))
						return true;
			}
			else if (FixedIndex<segments.Length)
			{
				if (Segment2DPrimitive.Segment2DHitTest(segments[FixedIndex].p1, segments[FixedIndex].p2, x, y, tolerance))
					return true;
			}
			return false;
		}
		
		protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
		{
			if (HasNoData || segments==null || segments.Length == 0)
				return;
			
			// Cloned so that setting the end cap does not change the pen shared through color.
			using (Pen pen=(Pen)color.Pen.Clone())
			{
				pen.CustomEndCap=Segment2DPrimitive.VectorEndCap;
				// Half the pen width pads the screen-space box, so a thick line whose centre lies
				// just outside the clip area is still drawn.
				float ofs=pen.Width/2.0f;
				if (FixedIndex<0)
				{
					for (int i=0; i<segments.Length;i++)
					{
						Point p1=t.Transform(segments[i].p1);
						Point p2=t.Transform(segments[i].p2);
						RectangleF bbox=new RectangleF(Math.Min(p1.X,p2.X)-ofs, Math.Min(p1.Y,p2.Y)-ofs, Math.Abs(p1.X-p2.X)+2*ofs, Math.Abs(p1.Y-p2.Y)+2*ofs);
						if (g.ClipBounds.IntersectsWith(bbox))
							g.DrawLine(pen, p1, p2);
						// Index labels are placed at the segment end and drawn even when the line
						// itself was culled.
						if (color.IndicesVisible) DrawIndex(g, i, Point.Round(p2), color);
					}
				}
				else if (FixedIndex<segments.Length)
				{
					Point p1=t.Transform(segments[FixedIndex].p1);
					Point p2=t.Transform(segments[FixedIndex].p2);
					RectangleF bbox=new RectangleF(Math.Min(p1.X,p2.X)-ofs, Math.Min(p1.Y,p2.Y)-ofs, Math.Abs(p1.X-p2.X)+2*ofs, Math.Abs(p1.Y-p2.Y)+2*ofs);
					if (g.ClipBounds.IntersectsWith(bbox))
						g.DrawLine(pen, p1, p2);
				}
			}
		}
	}
}

/*
 * Draws an array of text labels, each placed by its top-left position in data coordinates on a
 * translucent dark background. LoadData converts the raw list into LabelItem entries with empty
 * sizes. Draw measures each label it draws and stores that extent back in data units, and HitTest
 * relies on those stored sizes. Until a label has been drawn it can only be hit within tolerance
 * of its position. The font, background brush and format are created per instance and released in
 * Disposing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using TallaRo.Controls;
using TallaRo.Data;
using TallaRo.Data.Visualization;
using WelreVio.Controls;
using WelreVio.Properties;
using BravaRex;
using BravaRex.Garmetra;

namespace WelreVio.Data.ImagePrimitives
{
	internal class StringLabelArrayPrimitive: BaseArrayPrimitive
	{
		/// <summary>
		/// Size is the on-screen text extent converted back to data units; DrawItem writes it.
		/// </summary>
		private struct LabelItem
		{
			public string Text;
			public PointF Position;
			public SizeF Size;
		}
		
		private LabelItem[] labels;
		
		private Font font;
		private Brush bgBrush;
		private StringFormat format;

		public StringLabelArrayPrimitive()
		{
			// Uses the same font and background as StringLabelPrimitive, so single and array
			// labels look alike.
			font = StringLabelPrimitive.CreateFont();
			bgBrush = StringLabelPrimitive.CreateBgBrush();
			format = StringFormat.GenericTypographic;
		}

		protected override void Disposing()
		{
			if (font != null)
			{
				font.Dispose();
				font = null;
			}
			if (bgBrush != null)
			{
				bgBrush.Dispose();
				bgBrush = null;
			}
			if (format != null)
			{
				format.Dispose();
				format = null;
			}
			base.Disposing();
		}

		public override int Count
		{
			get {return labels != null ? labels.Length : 0;}
		}

		protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
		{
			if (type.Name != "StringLabelArray" ||
			    type.GetRootType().Kind != Garmetra.TypeKind.LIST)
				return false;
			
			// read number of array elements from first 4 bytes of array (Garmetra::Reader class ensures proper little endian type conversion) ...
			int size=new Garmetra.Reader(data,int.MaxValue).ReadI32();
			// The count only gates the size limit; ToStringLabelList reads the elements itself.
			if (size>MaxArraySize) // do not display too big arrays, because performance
				return false;
			
			// convert the array ...
			System.Collections.Generic.List<StringLabel> list=new System.Collections.Generic.List<StringLabel>();
			BravaRex.Garmetra.Convert.ToStringLabelList(new IntPtr(data), true, list);
			
			// update the internal array ...
			labels=System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(list, l => new LabelItem{Text = l.Text, Position = new PointF(l.Position.X, l.Position.Y), Size = SizeF.Empty}));

			return true;
		}
		
		public override string GetInfo()
		{
			return "["+Count+"]";
		}
		
		protected override RectangleF ComputeBoundingBox()
		{
			if (HasNoData || Count < 1)
				return RectangleF.Empty;
			if (FixedIndex>=0)
			{
				if (FixedIndex<labels.Length)
				{
					// The box covers only the anchor position, as a 1 by 1 data-unit square, not
					// the text.
					return new RectangleF(labels[FixedIndex].Position.X, labels[FixedIndex].Position.Y, 1, 1);
				}
				else
					return RectangleF.Empty;
			}
			else
			{
				float maxX, minX;
				maxX=minX=labels[0].Position.X;
				float maxY, minY;
				maxY=minY=labels[0].Position.Y;
				for (int i=1; i<labels.Length; i++)
				{
					if (labels[i].Position.X > maxX) maxX=labels[i].Position.X;
					else if (labels[i].Position.X < minX) minX=labels[i].Position.X;
					if (labels[i].Position.Y > maxY) maxY=labels[i].Position.Y;
					else if (labels[i].Position.Y < minY) minY=labels[i].Position.Y;
				}
				// If all labels share one X or one Y, the box would have zero width or height, so
				// that side is widened by 1 in each direction: all X = 5 gives 4 to 6.
				if (minX==maxX)
				{
					minX--; maxX++;
				}
				if (minY==maxY)
				{
					minY--; maxY++;
				}
				return RectangleF.FromLTRB(minX, minY, maxX, maxY);
			}
		}

		/// <summary>
		/// Has no bounds check, so callers pass an index already checked against labels.Length.
		/// Matches a rectangle that starts at the position, extends by the last drawn size and is
		/// padded by tolerance on every side.
		/// </summary>
		public bool ItemHitTest(int index, double x, double y, double tolerance)
		{
			PointF position = labels[index].Position;
			SizeF size = labels[index].Size;
			return x > position.X - tolerance && y > position.Y - tolerance &&
					x < position.X + size.Width + tolerance && y < position.Y + size.Height + tolerance;
		}

		public override bool HitTest(double x, double y, double tolerance)
		{
			if (HasNoData || labels == null || labels.Length == 0)
				return false;
			if (FixedIndex<0)
			{
				for (int i=0; i<labels.Length; i++)
				{
					if(ItemHitTest(i, x, y, tolerance))
						return true;
				}
			}
			else if (FixedIndex<labels.Length)
			{
				if (ItemHitTest(FixedIndex, x, y, tolerance))
					return true;
			}
			return false;
		}
		
		private void DrawItem(Graphics g, int index, Brush brush, PreviewTransform t)
		{
			Point pos=t.Transform(labels[index].Position);
			SizeF textSize = g.MeasureString(labels[index].Text, font, 0/* no size limiting */, format);
			// The background is padded 2 pixels left and right and 1 pixel above and below the
			// text.
			g.FillRectangle(bgBrush, pos.X - 2, pos.Y - 1, textSize.Width + 4, textSize.Height + 2);
			g.DrawString(labels[index].Text, font, brush, pos, format);
			// Both extents go through ReverseTransformWidth so HitTest can compare them with data
			// coordinates; the size is only as current as the last draw.
			labels[index].Size = new SizeF(t.ReverseTransformWidth(textSize.Width), t.ReverseTransformWidth(textSize.Height));
		}
		
		protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
		{
			if (HasNoData || labels == null || labels.Length < 1)
				return;
			using (SolidBrush brush = new SolidBrush(color.Color))
			{
				if (FixedIndex < 0)
				{
					for (int i=0; i < labels.Length; i++)
					{
						DrawItem(g, i, brush, t);
						// Index labels appear only when all labels are shown.
						if (color.IndicesVisible) DrawIndex(g, i, t.Transform(labels[i].Position), color);
					}
				}
				else if (FixedIndex < labels.Length)
				{
					DrawItem(g, FixedIndex, brush, t);
				}
			}
		}
	}
}

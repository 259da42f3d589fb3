/*
 * Draws one text label anchored at a data-space point, on a translucent black box. LoadData or
 * SetLabel set the text and position and clear the cached size. Draw measures the text and stores
 * its data-space size, which HitTest then uses as the clickable area. The static CreateFont and
 * CreateBgBrush are also used by StringLabelArrayPrimitive.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data.Visualization;
using WelreVio.Controls;
using WelreVio.Properties;
using BravaRex;
using BravaRex.Garmetra;

namespace WelreVio.Data.ImagePrimitives
{
	internal class StringLabelPrimitive: BasePrimitive
	{
		public StringLabelPrimitive()
		{
			font = CreateFont();
			bgBrush = CreateBgBrush();
			format = StringFormat.GenericTypographic;
		}
		
		internal static Font CreateFont()
		{
			return new Font("Consolas", 12, FontStyle.Regular);
		}

		internal static Brush CreateBgBrush()
		{
			// Black at alpha 160 of 255, so the image behind the text stays partly visible.
			return new SolidBrush(Color.FromArgb(160, 0, 0, 0));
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

		private string text;
		private PointF position;
		private SizeF size=SizeF.Empty;
		private Font font;
		private Brush bgBrush;
		private StringFormat format;
		
		public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
		{
			// This primitive reports no index location; the result is always Point.Empty.
			return Point.Empty;
		}
		
		protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
		{
			if (type.Name != "StringLabel")
				return false;
			
			// convert string label ...
			StringLabel label = BravaRex.Garmetra.Convert.ToStringLabel(new IntPtr(data), true);
			SetLabel(label.Text, label.Position.X, label.Position.Y);
			
			return true;
		}
		
		protected void SetLabel(string newText, float x, float y)
		{
			text = newText;
			position = new PointF(x, y);
			// Cleared because the measured extent of the old text no longer applies; until the
			// next Draw, only the tolerance area around the position can be hit.
			size = SizeF.Empty;
		}
		
		protected override RectangleF ComputeBoundingBox()
		{
			if (HasNoData)
				return RectangleF.Empty;
			// The box covers only the anchor, as a 1 by 1 square, not the text.
			return new RectangleF(position.X, position.Y, 1, 1);
		}
		
		public override bool HitTest(double x, double y, double tolerance)
		{
			if (HasNoData)
				return false;
			return x>position.X-tolerance && y>position.Y-tolerance &&
				x<position.X+size.Width+tolerance && y<position.Y+size.Height+tolerance;
		}
		
		protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
		{
			if (HasNoData)
				return;
			using (SolidBrush brush=new SolidBrush(color.Color))
			{
				Point pos=t.Transform(position);
				SizeF textSize = g.MeasureString(text, font, 0/* no limiting */, format);
				// Width and height are rounded up to whole pixels and the box is shifted by half a
				// pixel, reaching 2 pixels left of the text and 1 above it.
				g.FillRectangle(bgBrush, pos.X-2.5f, pos.Y-1.5f, (float)Math.Ceiling(textSize.Width)+4, (float)Math.Ceiling(textSize.Height)+2);
				g.DrawString(text, font, brush, pos, format);
				size=new SizeF(t.ReverseTransformWidth(textSize.Width), t.ReverseTransformWidth(textSize.Height));
			}
		}
	}
}

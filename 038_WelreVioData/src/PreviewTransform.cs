/*
 * Maps between data coordinates and preview pixels with one uniform scale and an integer
 * translation: forward is floor(v * scale) + translation, reverse is (p - translation) / scale.
 * The scale can be set directly or stepped through a zoom ladder that repeats one decade of table
 * values per power of ten. Every direct scale change re-derives zoomIndex through
 * FindScaleZoomIndex, so later ZoomIn/ZoomOut steps continue from the nearest ladder entry. The
 * original-size and fill-window layouts centre the bounding box and copy the result into the
 * manual translation, which can be restored later. DrawImage uses the same transform to draw only
 * the visible part of an image.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WelreVio.Data
{
	internal class PreviewTransform
	{
		private int translationX;

		private int translationY;

		/// <summary>
		/// Saved copy of the translation, written by SaveManualTranslation (also called by both
		/// layout methods) and read back by RestoreManualTranslation.
		/// </summary>
		private int manualTranslationX;

		private int manualTranslationY;

		private readonly double maxScale = 200.0;

		private readonly double minScale = 0.0005;

		/// <summary>
		/// One decade of zoom steps in ascending order; GetZoomScale multiplies these by powers of
		/// ten for indices of 10 and above and inverts them for negative indices.
		/// </summary>
		private readonly float[] scalesTable = new float[10]
		{
			1f,
			1.25f,
			1.5f,
			2f,
			2.5f,
			3f,
			4f,
			5f,
			6f,
			8f
		};

		private double scale;

		/// <summary>
		/// Position on the zoom ladder: 0 is scale 1, 3 is 2, 13 is 20 and -3 is 0.5.
		/// </summary>
		private int zoomIndex;

		public Size MainImageSize { get; set; }

		public Point Translation
		{
			get
			{
				return new Point(translationX, translationY);
			}
			set
			{
				translationX = value.X;
				translationY = value.Y;
			}
		}

		public Point ManualTranslation
		{
			get
			{
				return new Point(manualTranslationX, manualTranslationY);
			}
			set
			{
				manualTranslationX = value.X;
				manualTranslationY = value.Y;
			}
		}

		public double Scale
		{
			get
			{
				return scale;
			}
			private set
			{
				// Clamps to [minScale, maxScale] before comparing, so setting 500 stores 200 and
				// raises ScaleChanged only if the clamped value differs from the current one.
				value = Math.Max(Math.Min(value, maxScale), minScale);
				if (scale != value)
				{
					scale = value;
					OnScaleChanged();
				}
			}
		}

		public event EventHandler ScaleChanged;

		public PreviewTransform()
		{
			translationX = 0;
			translationY = 0;
			manualTranslationX = 0;
			manualTranslationY = 0;
			scale = 1.0;
			zoomIndex = 0;
		}

		private void OnScaleChanged()
		{
			if (this.ScaleChanged != null)
			{
				this.ScaleChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets to scale 1 and centres the box; e.g. preview width 800, box width 400 at X 50
		/// gives round(200) - floor(50) = 150, so the box spans 200..600.
		/// </summary>
		public void SetOriginalSize(RectangleF DataBoundingBox, int PreviewWidth, int PreviewHeight)
		{
			Scale = 1.0;
			zoomIndex = 0;
			translationX = checked((int)(Math.Round((double)(float)(PreviewWidth - DataBoundingBox.Width) / 2.0) - Math.Floor(DataBoundingBox.X)));
			translationY = checked((int)(Math.Round((double)(float)(PreviewHeight - DataBoundingBox.Height) / 2.0) - Math.Floor(DataBoundingBox.Y)));
			SaveManualTranslation();
		}

		public void SetFillWindow(RectangleF DataBoundingBox, int PreviewWidth, int PreviewHeight)
		{
			// A zero preview size leaves the whole transform unchanged; a zero box width gives an
			// infinite ratio, which the Scale setter clamps to maxScale.
			if (PreviewWidth != 0 && PreviewHeight != 0)
			{
				// Largest scale at which both axes fit, e.g. preview 800x600 and box 400x100 give
				// min(2, 6) = 2.
				Scale = Math.Min(PreviewWidth / (double)DataBoundingBox.Width, PreviewHeight / (double)DataBoundingBox.Height);
				zoomIndex = FindScaleZoomIndex(Scale);
				// Uses the field, which already holds the clamped value set through Scale.
				translationX = checked((int)(Math.Round((double)(PreviewWidth - DataBoundingBox.Width * scale) / 2.0) - Math.Floor(DataBoundingBox.X * scale)));
				translationY = checked((int)(Math.Round((double)(PreviewHeight - DataBoundingBox.Height * scale) / 2.0) - Math.Floor(DataBoundingBox.Y * scale)));
				SaveManualTranslation();
			}
		}

		public void SaveManualTranslation()
		{
			manualTranslationX = translationX;
			manualTranslationY = translationY;
		}

		public void RestoreManualTranslation()
		{
			translationX = manualTranslationX;
			translationY = manualTranslationY;
		}

		/// <summary>
		/// For each axis, centres the box when its scaled extent is narrower than the preview;
		/// otherwise shifts the translation only when the left/top edge lies before the lower limit
		/// or the right/bottom edge beyond the upper limit, and leaves it alone when neither holds.
		/// </summary>
		public void EnsurePreviewInBox(RectangleF DataBoundingBox, int PreviewWidth, int PreviewHeight)
		{
			int scaledWidth = TransformWidth(DataBoundingBox.Width);
			// TransformWidth applies only the scale, without the translation, so it serves for
			// heights too.
			int scaledHeight = TransformWidth(DataBoundingBox.Height);
			if (scaledWidth < PreviewWidth)
			{
				translationX = checked((int)(Math.Round((double)(PreviewWidth - DataBoundingBox.Width * scale) / 2.0) - Math.Floor(DataBoundingBox.X * scale)));
			}
			else
			{
				int left = TransformX(DataBoundingBox.Left);
				int right = TransformX(DataBoundingBox.Right);
				int minLeft = PreviewWidth - scaledWidth;
				int maxRight = scaledWidth;
				if (left < minLeft)
				{
					translationX = minLeft - TransformWidth(DataBoundingBox.Left);
				}
				else if (right > maxRight)
				{
					translationX = maxRight - TransformWidth(DataBoundingBox.Right);
				}
			}
			if (scaledHeight < PreviewHeight)
			{
				translationY = checked((int)(Math.Round((double)(PreviewHeight - DataBoundingBox.Height * scale) / 2.0) - Math.Floor(DataBoundingBox.Y * scale)));
				// Returning here skips the vertical edge checks below.
				return;
			}
			int top = TransformY(DataBoundingBox.Top);
			int bottom = TransformY(DataBoundingBox.Bottom);
			int minTop = PreviewHeight - scaledHeight;
			int maxBottom = scaledHeight;
			if (top < minTop)
			{
				translationY = minTop - TransformWidth(DataBoundingBox.Top);
			}
			else if (bottom > maxBottom)
			{
				translationY = maxBottom - TransformWidth(DataBoundingBox.Bottom);
			}
		}

		public void Move(int x, int y)
		{
			translationX += x;
			translationY += y;
		}

		/// <summary>
		/// Steps the ladder index up and zooms about the given point so the data under it stays
		/// put.
		/// </summary>
		public void ZoomIn(Point PointOfInterrest)
		{
			if (scale < maxScale)
			{
				zoomIndex++;
				ChangeZoom(GetZoomScale(zoomIndex), PointOfInterrest);
			}
		}

		public void ZoomToRectangle(double newScale, Rectangle zoomRectangle)
		{
			// Zooms about the rectangle's centre, then snaps zoomIndex to the ladder entry nearest
			// the resulting scale.
			Point pointOfInterrest = new Point(zoomRectangle.X + zoomRectangle.Width / 2, zoomRectangle.Y + zoomRectangle.Height / 2);
			ChangeZoom(newScale, pointOfInterrest);
			zoomIndex = FindScaleZoomIndex(Scale);
		}

		public void ZoomOut(Point PointOfInterrest)
		{
			if (scale > minScale)
			{
				zoomIndex--;
				ChangeZoom(GetZoomScale(zoomIndex), PointOfInterrest);
			}
		}

		public void SetScale(double newScale)
		{
			Scale = newScale;
			zoomIndex = FindScaleZoomIndex(Scale);
		}

		/// <summary>
		/// Reverse-transforms the point before the scale changes, then moves by the offset at which
		/// that data point reappears. E.g. translation 0, scale 1, point (100,100): after scale 2
		/// the data lands at (200,200), Move(-100,-100) brings it back to (100,100).
		/// </summary>
		private void ChangeZoom(double newScale, Point pointOfInterrest)
		{
			PointF pointF = ReverseTransform(pointOfInterrest);
			Scale = newScale;
			Point point = Transform(pointF);
			Move(pointOfInterrest.X - point.X, pointOfInterrest.Y - point.Y);
		}

		/// <summary>
		/// E.g. index 13: decade 1, so 10 * table[3] = 20; index -3: 1 / table[3] = 0.5.
		/// </summary>
		private double GetZoomScale(int index)
		{
			if (index < 0)
			{
				return 1.0 / GetZoomScale(-index);
			}
			if (index >= 10)
			{
				int decade = index / 10;
				return Math.Pow(10.0, decade) * GetZoomScale(index - 10 * decade);
			}
			return scalesTable[index];
		}

		/// <summary>
		/// Inverse of GetZoomScale: mirrors scales below 1, strips whole decades, then walks the
		/// ascending table and stops once the distance grows. E.g. 2.2: distances 1.2, 0.95, 0.7,
		/// 0.2, then 0.3 breaks, giving 3. On a tie the later entry wins.
		/// </summary>
		private int FindScaleZoomIndex(double scale)
		{
			if (scale < 1.0)
			{
				return -FindScaleZoomIndex(1.0 / scale);
			}
			if (scale >= 10.0)
			{
				return FindScaleZoomIndex(scale / 10.0) + 10;
			}
			int result = 0;
			double bestDifference = double.MaxValue;
			for (int i = 0; i < scalesTable.Length; i++)
			{
				float tableScale = scalesTable[i];
				double difference = Math.Abs((double)tableScale - scale);
				if (difference > bestDifference)
				{
					break;
				}
				bestDifference = difference;
				result = i;
			}
			return result;
		}

		public Point Transform(PointF p)
		{
			return new Point(TransformX(p.X), TransformY(p.Y));
		}

		public int TransformX(double x)
		{
			checked
			{
				// Floors before adding the translation; checked arithmetic throws
				// OverflowException when the scaled value leaves the int range.
				return (int)Math.Floor(x * scale) + translationX;
			}
		}

		public int TransformY(double y)
		{
			checked
			{
				return (int)Math.Floor(y * scale) + translationY;
			}
		}

		public int TransformWidth(double width)
		{
			checked
			{
				return (int)Math.Floor(width * scale);
			}
		}

		public PointF ReverseTransform(Point p)
		{
			// Returns fractional data coordinates; it inverts Transform only up to the floor taken
			// there.
			return new PointF((float)((p.X - translationX) / scale), (float)((p.Y - translationY) / scale));
		}

		public PointF ReverseTransform(PointF p)
		{
			return new PointF((float)((double)(p.X - translationX) / scale), (float)((double)(p.Y - translationY) / scale));
		}

		public float ReverseTransformX(float x)
		{
			return (float)((double)(x - translationX) / scale);
		}

		public float ReverseTransformY(float y)
		{
			return (float)((double)(y - translationY) / scale);
		}

		public float ReverseTransformWidth(float width)
		{
			return (float)((double)width / scale);
		}

		public double ReverseTransformX(double x)
		{
			return (x - translationX) / scale;
		}

		public double ReverseTransformY(double y)
		{
			return (y - translationY) / scale;
		}

		public double ReverseTransformWidth(double width)
		{
			return width / scale;
		}

		/// <summary>
		/// The parameter shadows the scale field. Below 1: src 3 at 0.5 gives ceil(2) - 1 = 1, and
		/// src 2 gives ceil(1.5) - 1 = 1; otherwise src 3 at 2 gives 6.
		/// </summary>
		public int ReverseNNTransform(int src, double scale)
		{
			if (scale < 1.0)
			{
				return (int)Math.Ceiling((src + 1.0) * scale) - 1;
			}
			return (int)Math.Ceiling(src * scale);
		}

		/// <summary>
		/// x, y, width, height place the image in data coordinates; the destination is computed
		/// with the same floor-based mapping as TransformX so image edges meet other transformed
		/// geometry.
		/// </summary>
		public void DrawImage(Graphics g, Image image, int x, int y, int width, int height)
		{
			if (image == null || image.Width < 1 || image.Height < 1)
			{
				return;
			}
			// The caller's pixel offset mode is restored on both exits below.
			PixelOffsetMode pixelOffsetMode = g.PixelOffsetMode;
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;
			// Visible clip bounds, widened by half a pixel and reverse-transformed to data
			// coordinates, intersected with the image's data rectangle.
			Rectangle rectangle = Rectangle.FromLTRB(Math.Max(x, (int)Math.Floor(ReverseTransformX((double)g.VisibleClipBounds.Left - 0.5))), Math.Max(y, (int)Math.Floor(ReverseTransformY((double)g.VisibleClipBounds.Top - 0.5))), Math.Min(x + width, (int)Math.Ceiling(ReverseTransformX((double)g.VisibleClipBounds.Right + 0.5))), Math.Min(y + height, (int)Math.Ceiling(ReverseTransformY((double)g.VisibleClipBounds.Bottom + 0.5))));
			if (rectangle.Right <= rectangle.Left || rectangle.Bottom <= rectangle.Top)
			{
				g.PixelOffsetMode = pixelOffsetMode;
				return;
			}
			int destLeft = (int)Math.Floor(rectangle.Left * scale);
			int destTop = (int)Math.Floor(rectangle.Top * scale);
			int destRight = (int)Math.Floor(rectangle.Right * scale);
			int destBottom = (int)Math.Floor(rectangle.Bottom * scale);
			RectangleF destRect = RectangleF.FromLTRB(destLeft + translationX, destTop + translationY, destRight + translationX, destBottom + translationY);
			RectangleF srcRect;
			// E.g. scale 1 gives 0.05, scale 0.01 reaches the 0.495 cap.
			double edgeOffset = Math.Min(0.495, 0.05 / scale);
			// Image drawn at one pixel per data unit: the source offset is the data offset from x,
			// y.
			if (width == image.Width && height == image.Height)
			{
				srcRect = new RectangleF((float)(destLeft / scale - x + edgeOffset), (float)(destTop / scale - y + edgeOffset), (float)((destRight - destLeft) / scale), (float)((destBottom - destTop) / scale));
			}
			else if ((int)Math.Floor(width * scale) == image.Width && (int)Math.Floor(height * scale) == image.Height)
			{
				// Image already sized to the scaled extent: source offsets are measured in screen
				// pixels.
				srcRect = new RectangleF((float)(destLeft - Math.Ceiling(x * scale) + edgeOffset), (float)(destTop - Math.Ceiling(y * scale) + edgeOffset), destRight - destLeft, destBottom - destTop);
			}
			else
			{
				// General case: data offsets are rescaled by the image-to-data size ratio on each
				// axis.
				srcRect = new RectangleF((float)((destLeft / scale - x) * image.Width / width + edgeOffset), (float)((destTop / scale - y) * image.Height / height + edgeOffset), (float)((destRight - destLeft) / scale * image.Width / width), (float)((destBottom - destTop) / scale * image.Height / height));
			}
			g.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			g.PixelOffsetMode = pixelOffsetMode;
		}

		public void DrawImage(Graphics g, Image image, int x, int y)
		{
			DrawImage(g, image, x, y, image.Width, image.Height);
		}
	}
}

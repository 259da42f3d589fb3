using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using VideoBoxBase;
using PrimitiveType2D = VideoBoxBase.Native.PrimitiveType2D;
using ShapeRegionType = BravaRex.ShapeRegionType;

namespace HMI.Controls
{
	/// <summary>
	/// Kinds of array primitives a View2DBox primitive can hold.
	/// </summary>
	public enum VideoBoxPrimitiveType
	{
		VIDEOBOX_PRIMITIVE_NONE,
		VIDEOBOX_PRIMITIVE_BOX_ARRAY,
		VIDEOBOX_PRIMITIVE_CIRCLE_ARRAY,
		VIDEOBOX_PRIMITIVE_ELLIPSE_ARRAY,
		VIDEOBOX_PRIMITIVE_RING_ARRAY,
		VIDEOBOX_PRIMITIVE_ARC_ARRAY,
		VIDEOBOX_PRIMITIVE_RECTANGLE_ARRAY,
		VIDEOBOX_PRIMITIVE_SHAPEREGION_ARRAY,
		VIDEOBOX_PRIMITIVE_COORDSYSTEM_ARRAY,
		VIDEOBOX_PRIMITIVE_LINESEGMENT_ARRAY,
		VIDEOBOX_PRIMITIVE_POINTREAL_ARRAY,
		VIDEOBOX_PRIMITIVE_LINE_ARRAY,
		VIDEOBOX_PRIMITIVE_REGION_ARRAY,
		VIDEOBOX_PRIMITIVE_PATH_ARRAY,
		VIDEOBOX_PRIMITIVE_STRINGLABEL_ARRAY,
	}

	/// <summary>
	/// One primitive of a View2DBox: a single shape or an array of shapes of one kind, each array
	/// item with its own colour. The primitive keeps the shapes as they are set, with their colours,
	/// for the box's native renderer, which is absent here (see VideoBoxBase).
	/// </summary>
	public class View2DBoxPrimitive : VideoBoxPrimitive
	{
		private VideoBoxPrimitiveType arrayType = VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_NONE;
		private Color[] itemColors;
		private object[] shape;
		private object[][] items;

		public View2DBoxPrimitive(BaseView2DBox parent, int id)
			: base(parent, id)
		{
		}

		/// <summary>
		/// Kind of the array held, or NONE for a single shape.
		/// </summary>
		public VideoBoxPrimitiveType ArrayType { get { return arrayType; } }

		/// <summary>
		/// Number of array items, or -1 when the primitive holds a single shape.
		/// </summary>
		public int GetArrayItemsCount()
		{
			return itemColors == null ? -1 : itemColors.Length;
		}

		/// <summary>
		/// The single shape as it was set: its kind (a PrimitiveType2D), then the values given (region,
		/// path and heatmap data copied); null when the primitive holds an array or nothing.
		/// </summary>
		public object[] Shape { get { return shape; } }

		public void SetArrayItemsCount(VideoBoxPrimitiveType type, int count)
		{
			if (count < 0 || count > MaxArrayItems)
				throw new ArgumentOutOfRangeException("count");
			arrayType = type;
			itemColors = new Color[count];
			items = new object[count][];
			shape = null;
			for (int i = 0; i < count; i++)
				itemColors[i] = Color;
			InvalidateParent();
		}

		/// <summary>
		/// Colours the whole primitive, every array item included.
		/// </summary>
		public void SetColor(Color color)
		{
			Color = color;
			if (itemColors != null)
				for (int i = 0; i < itemColors.Length; i++)
					itemColors[i] = color;
			InvalidateParent();
		}

		public Color GetArrayItemColor(int index)
		{
			CheckItem(index);
			return itemColors[index];
		}

		public void SetArrayItemColor(int index, Color color)
		{
			CheckItem(index);
			itemColors[index] = color;
			InvalidateParent();
		}

		private void SetSingle(params object[] values)
		{
			arrayType = VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_NONE;
			itemColors = null;
			items = null;
			shape = values;
			InvalidateParent();
		}

		private void SetItem(int index, params object[] values)
		{
			CheckItem(index);
			items[index] = values;
			InvalidateParent();
		}

		private static unsafe byte[] Copy(void* data, int size)
		{
			var bytes = new byte[data == null ? 0 : Math.Max(0, size)];
			if (bytes.Length > 0)
				Marshal.Copy((IntPtr)data, bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Clears the shapes held, so a missing result leaves no overlay.
		/// </summary>
		public new void ResetPrimitive()
		{
			base.ResetPrimitive();
			SetSingle(null);
		}

		private void CheckItem(int index)
		{
			if (itemColors == null || index < 0 || index >= itemColors.Length)
				throw new ArgumentOutOfRangeException("index");
		}

		public void SetBox(double x, double y, double width, double height) { SetSingle(PrimitiveType2D.Box, x, y, width, height); }
		public void SetCircle(double xc, double yc, double radius) { SetSingle(PrimitiveType2D.Circle, xc, yc, radius); }
		public void SetEllipse(double xc, double yc, double width, double height, double theta) { SetSingle(PrimitiveType2D.Ellipse, xc, yc, width, height, theta); }
		public void SetRing(double xc, double yc, double radius, double width) { SetSingle(PrimitiveType2D.Ring, xc, yc, radius, width); }
		public void SetArc(double xc, double yc, double radius, double startPhi, double extentPhi) { SetSingle(PrimitiveType2D.Arc, xc, yc, radius, startPhi, extentPhi); }
		public void SetRectangle(double xc, double yc, double width, double height, double theta) { SetSingle(PrimitiveType2D.Rectangle, xc, yc, width, height, theta); }
		public void SetShapeRegion(double xc, double yc, double width, double height, double theta, ShapeRegionType type) { SetSingle(PrimitiveType2D.ShapeRegion, xc, yc, width, height, theta, type); }
		public void SetCoordinateSystem(double xc, double yc, double width, double height) { SetSingle(PrimitiveType2D.CoordinateSystem, xc, yc, width, height); }
		public void SetSegment(double x1, double y1, double x2, double y2) { SetSingle(PrimitiveType2D.Segment, x1, y1, x2, y2); }
		public void SetPoint(double x, double y) { SetSingle(PrimitiveType2D.Point, x, y); }
		public void SetLine(double row, double column, double phi) { SetSingle(PrimitiveType2D.Line, row, column, phi); }
		public unsafe void SetRegion(int frameWidth, int frameHeight, void* data, int dataSize) { SetSingle(PrimitiveType2D.Region, frameWidth, frameHeight, Copy(data, dataSize)); }
		public void SetStringLabel(double x, double y, string text) { SetSingle(PrimitiveType2D.StringLabel, x, y, text); }

		public unsafe new void SetPath(void* data, int dataSize, bool closed) { SetSingle(PrimitiveType2D.Path, Copy(data, dataSize), closed); }

		public unsafe new void SetHeatmap(int width, int height, int depth, ImagePixelType type, int pitch, IntPtr data, int minThreshold, int midThreshold, int maxThreshold)
		{
			SetSingle(PrimitiveType2D.Heatmap, width, height, depth, type, pitch, Copy(data.ToPointer(), pitch * height), minThreshold, midThreshold, maxThreshold);
		}

		public void SetHeatmap(int width, int height, int depth, ImagePixelType type, int pitch, byte[] data, int minThreshold, int midThreshold, int maxThreshold)
		{
			GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
			try
			{
				SetHeatmap(width, height, depth, type, pitch, handle.AddrOfPinnedObject(), minThreshold, midThreshold, maxThreshold);
			}
			finally
			{
				handle.Free();
			}
		}

		public void SetBoxArrayItem(int index, double x, double y, double width, double height) { SetItem(index, x, y, width, height); }
		public void SetCircleArrayItem(int index, double xc, double yc, double radius) { SetItem(index, xc, yc, radius); }
		public void SetEllipseArrayItem(int index, double xc, double yc, double width, double height, double theta) { SetItem(index, xc, yc, width, height, theta); }
		public void SetRingArrayItem(int index, double xc, double yc, double radius, double width) { SetItem(index, xc, yc, radius, width); }
		public void SetArcArrayItem(int index, double xc, double yc, double radius, double startPhi, double extentPhi) { SetItem(index, xc, yc, radius, startPhi, extentPhi); }
		public void SetRectangleArrayItem(int index, double xc, double yc, double width, double height, double theta) { SetItem(index, xc, yc, width, height, theta); }
		public void SetShapeRegionArrayItem(int index, double xc, double yc, double width, double height, double theta, ShapeRegionType type) { SetItem(index, xc, yc, width, height, theta, type); }
		public void SetCoordinateSystemArrayItem(int index, double xc, double yc, double width, double height) { SetItem(index, xc, yc, width, height); }
		public void SetSegmentArrayItem(int index, double x1, double y1, double x2, double y2) { SetItem(index, x1, y1, x2, y2); }
		public void SetPointArrayItem(int index, double x, double y) { SetItem(index, x, y); }
		public void SetLineArrayItem(int index, double row, double column, double phi) { SetItem(index, row, column, phi); }
		public unsafe void SetRegionArrayItem(int index, int frameWidth, int frameHeight, void* data, int dataSize) { SetItem(index, frameWidth, frameHeight, Copy(data, dataSize)); }
		public unsafe void SetPathArrayItem(int index, void* data, int dataSize, bool closed) { SetItem(index, Copy(data, dataSize), closed); }
		public void SetStringLabelArrayItem(int index, double x, double y, string text) { SetItem(index, x, y, text); }
	}

	/// <summary>
	/// Video box showing an image and a fixed set of primitives, made by the derived box.
	/// </summary>
	public abstract class BaseView2DBox : VideoBox
	{
		public const int FixedPrimitivesCount = 16;

		private readonly View2DBoxPrimitive[] fixedPrimitives = new View2DBoxPrimitive[FixedPrimitivesCount];

		protected BaseView2DBox()
		{
			for (int i = 0; i < FixedPrimitivesCount; i++)
				fixedPrimitives[i] = CreateFixedPrimitive(i);
		}

		protected abstract View2DBoxPrimitive CreateFixedPrimitive(int index);

		protected View2DBoxPrimitive GetFixedPrimitive(int index)
		{
			return fixedPrimitives[index];
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				foreach (var primitive in fixedPrimitives)
					if (primitive != null)
						primitive.Dispose();
			base.Dispose(disposing);
		}
	}
}

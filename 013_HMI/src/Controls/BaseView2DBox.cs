using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using VideoBoxBase;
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
	/// item with its own colour. The shapes go to the box's native renderer, which is absent here
	/// (see VideoBoxBase); the primitive keeps its kind, item count and colours.
	/// </summary>
	public class View2DBoxPrimitive : VideoBoxPrimitive
	{
		private VideoBoxPrimitiveType arrayType = VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_NONE;
		private Color[] itemColors;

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

		public void SetArrayItemsCount(VideoBoxPrimitiveType type, int count)
		{
			if (count < 0 || count > MaxArrayItems)
				throw new ArgumentOutOfRangeException("count");
			arrayType = type;
			itemColors = new Color[count];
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

		private void SetSingle()
		{
			arrayType = VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_NONE;
			itemColors = null;
			InvalidateParent();
		}

		private void SetItem(int index)
		{
			CheckItem(index);
			InvalidateParent();
		}

		private void CheckItem(int index)
		{
			if (itemColors == null || index < 0 || index >= itemColors.Length)
				throw new ArgumentOutOfRangeException("index");
		}

		public void SetBox(double x, double y, double width, double height) { SetSingle(); }
		public void SetCircle(double xc, double yc, double radius) { SetSingle(); }
		public void SetEllipse(double xc, double yc, double width, double height, double theta) { SetSingle(); }
		public void SetRing(double xc, double yc, double radius, double width) { SetSingle(); }
		public void SetArc(double xc, double yc, double radius, double startPhi, double extentPhi) { SetSingle(); }
		public void SetRectangle(double xc, double yc, double width, double height, double theta) { SetSingle(); }
		public void SetShapeRegion(double xc, double yc, double width, double height, double theta, ShapeRegionType type) { SetSingle(); }
		public void SetCoordinateSystem(double xc, double yc, double width, double height) { SetSingle(); }
		public void SetSegment(double x1, double y1, double x2, double y2) { SetSingle(); }
		public void SetPoint(double x, double y) { SetSingle(); }
		public void SetLine(double row, double column, double phi) { SetSingle(); }
		public unsafe void SetRegion(int frameWidth, int frameHeight, void* data, int dataSize) { SetSingle(); }
		public void SetStringLabel(double x, double y, string text) { SetSingle(); }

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

		public void SetBoxArrayItem(int index, double x, double y, double width, double height) { SetItem(index); }
		public void SetCircleArrayItem(int index, double xc, double yc, double radius) { SetItem(index); }
		public void SetEllipseArrayItem(int index, double xc, double yc, double width, double height, double theta) { SetItem(index); }
		public void SetRingArrayItem(int index, double xc, double yc, double radius, double width) { SetItem(index); }
		public void SetArcArrayItem(int index, double xc, double yc, double radius, double startPhi, double extentPhi) { SetItem(index); }
		public void SetRectangleArrayItem(int index, double xc, double yc, double width, double height, double theta) { SetItem(index); }
		public void SetShapeRegionArrayItem(int index, double xc, double yc, double width, double height, double theta, ShapeRegionType type) { SetItem(index); }
		public void SetCoordinateSystemArrayItem(int index, double xc, double yc, double width, double height) { SetItem(index); }
		public void SetSegmentArrayItem(int index, double x1, double y1, double x2, double y2) { SetItem(index); }
		public void SetPointArrayItem(int index, double x, double y) { SetItem(index); }
		public void SetLineArrayItem(int index, double row, double column, double phi) { SetItem(index); }
		public unsafe void SetRegionArrayItem(int index, int frameWidth, int frameHeight, void* data, int dataSize) { SetItem(index); }
		public unsafe void SetPathArrayItem(int index, void* data, int dataSize, bool closed) { SetItem(index); }
		public void SetStringLabelArrayItem(int index, double x, double y, string text) { SetItem(index); }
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

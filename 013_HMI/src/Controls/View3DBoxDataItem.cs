using System;

namespace HMI.Controls
{
	/// <summary>
	/// 3D view box: the data type of its primitives. The control's own part is not held by any
	/// part of the studio.
	/// </summary>
	public partial class View3DBox
	{
		/// <summary>
		/// One primitive shown by a View3DBox: a single 3D shape, point cloud or surface, or an array
		/// of shapes of one kind. The geometry goes to the box's 3D renderer, which is absent here
		/// (the View3D stand-in); the item keeps its kind and item count.
		/// </summary>
		public class DataItem
		{
			private global::View3D.Primitive3DType arrayType = global::View3D.Primitive3DType.None;
			private int arrayItemsCount = -1;

			/// <summary>
			/// Kind of the array held, or None for a single shape.
			/// </summary>
			public global::View3D.Primitive3DType ArrayType { get { return arrayType; } }

			/// <summary>
			/// Number of array items, or -1 when the item holds a single shape.
			/// </summary>
			public int ArrayItemsCount { get { return arrayItemsCount; } }

			/// <summary>
			/// Raised after every change of the item, so its box redraws.
			/// </summary>
			public event EventHandler Changed;

			public void ResetPrimitive()
			{
				SetSingle();
			}

			public void SetArrayItemsCount(global::View3D.Primitive3DType type, int count)
			{
				if (count < 0)
					throw new ArgumentOutOfRangeException("count");
				arrayType = type;
				arrayItemsCount = count;
				OnChanged();
			}

			private void SetSingle()
			{
				arrayType = global::View3D.Primitive3DType.None;
				arrayItemsCount = -1;
				OnChanged();
			}

			private void SetItem(int index)
			{
				if (index < 0 || index >= arrayItemsCount)
					throw new ArgumentOutOfRangeException("index");
				OnChanged();
			}

			private void OnChanged()
			{
				Changed?.Invoke(this, EventArgs.Empty);
			}

			public unsafe void SetPointCloud(void* data, int dataSize, int width, int height) { SetSingle(); }
			public unsafe void SetSurface(int width, int height, int type, int pitch, void* data, int dataSize,
				double xOffset, double xScale, double yOffset, double yScale, double zOffset, double zScale) { SetSingle(); }
			public unsafe void SetPath(void* data, int pointsCount, bool closed) { SetSingle(); }
			public unsafe void SetRegion(void* data, int dataSize, int width, int height) { SetSingle(); }
			public void SetPlane(double a, double b, double c, double d) { SetSingle(); }
			public void SetCircle(double a, double b, double c, double x, double y, double z, double radius) { SetSingle(); }
			public void SetSphere(double x, double y, double z, double radius) { SetSingle(); }
			public void SetPoint(double x, double y, double z) { SetSingle(); }
			public void SetSegment(double x1, double y1, double z1, double x2, double y2, double z2) { SetSingle(); }
			public void SetSegment2D(double x1, double y1, double x2, double y2) { SetSingle(); }
			public void SetBox(double x, double y, double z, double width, double height, double depth) { SetSingle(); }
			public void SetLine(double x, double y, double z, double dx, double dy, double dz) { SetSingle(); }

			public void SetPointArrayItem(int index, double x, double y, double z) { SetItem(index); }
			public unsafe void SetPathArrayItem(int index, void* data, int pointsCount, bool closed) { SetItem(index); }
			public unsafe void SetRegionArrayItem(int index, void* data, int dataSize, int width, int height) { SetItem(index); }
			public void SetSegmentArrayItem(int index, double x1, double y1, double z1, double x2, double y2, double z2) { SetItem(index); }
			public void SetSegment2DArrayItem(int index, double x1, double y1, double x2, double y2) { SetItem(index); }
			public void SetCircleArrayItem(int index, double a, double b, double c, double x, double y, double z, double radius) { SetItem(index); }
			public void SetSphereArrayItem(int index, double x, double y, double z, double radius) { SetItem(index); }
			public void SetBoxArrayItem(int index, double x, double y, double z, double width, double height, double depth) { SetItem(index); }
			public void SetLineArrayItem(int index, double x, double y, double z, double dx, double dy, double dz) { SetItem(index); }
		}
	}
}

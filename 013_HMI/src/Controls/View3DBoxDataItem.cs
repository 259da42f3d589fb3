using System;
using System.IO;
using System.Runtime.InteropServices;
using Primitive3DType = global::View3D.Primitive3DType;

namespace HMI.Controls
{
	/// <summary>
	/// 3D view box: the data type of its primitives.
	/// </summary>
	public partial class View3DBox
	{
		/// <summary>
		/// One primitive shown by a View3DBox: a single 3D shape, point cloud or surface, or an array
		/// of shapes of one kind. The item keeps what it is given; its box hands it to the 3D renderer.
		/// </summary>
		public class DataItem
		{
			private Primitive3DType type = Primitive3DType.None;
			private string typeName;
			private object[] shape;
			private object[][] items;

			/// <summary>
			/// Kind of the array held, or None for a single shape.
			/// </summary>
			public Primitive3DType ArrayType { get { return items == null ? Primitive3DType.None : type; } }

			/// <summary>
			/// Number of array items, or -1 when the item holds a single shape.
			/// </summary>
			public int ArrayItemsCount { get { return items == null ? -1 : items.Length; } }

			/// <summary>
			/// The renderer's primitive for what the item holds (None when it holds nothing), and the
			/// program type of the shape or of the array's items.
			/// </summary>
			public Primitive3DType PrimitiveType { get { return type; } }
			public string TypeName { get { return typeName; } }

			/// <summary>
			/// The single shape's values as they were set (point and surface data copied), or null.
			/// </summary>
			public object[] Shape { get { return shape; } }

			/// <summary>
			/// Raised after every change of the item, so its box redraws.
			/// </summary>
			public event EventHandler Changed;

			public void ResetPrimitive()
			{
				SetSingle(Primitive3DType.None, null, null);
			}

			public void SetArrayItemsCount(Primitive3DType type, int count)
			{
				if (count < 0)
					throw new ArgumentOutOfRangeException("count");
				this.type = type;
				typeName = null;
				shape = null;
				items = new object[count][];
				OnChanged();
			}

			private void SetSingle(Primitive3DType type, string typeName, params object[] values)
			{
				this.type = type;
				this.typeName = typeName;
				shape = values;
				items = null;
				OnChanged();
			}

			private void SetItem(int index, string typeName, params object[] values)
			{
				CheckItem(index);
				this.typeName = typeName;
				items[index] = values;
				OnChanged();
			}

			private void CheckItem(int index)
			{
				if (items == null || index < 0 || index >= items.Length)
					throw new ArgumentOutOfRangeException("index");
			}

			private static unsafe byte[] Copy(void* data, int size)
			{
				var bytes = new byte[data == null ? 0 : Math.Max(0, size)];
				if (bytes.Length > 0)
					Marshal.Copy((IntPtr)data, bytes, 0, bytes.Length);
				return bytes;
			}

			/// <summary>
			/// What the item holds as the renderer reads it: a shape's values in order (reals as 4-byte
			/// floats, flags and whole numbers as 4-byte ints, data as its size and bytes), an array as
			/// its item count and then its items; null when it holds nothing.
			/// </summary>
			internal byte[] ToStream()
			{
				if (shape == null && items == null)
					return null;
				using (var stream = new MemoryStream())
				using (var writer = new BinaryWriter(stream))
				{
					if (items != null)
						writer.Write(items.Length);
					foreach (var values in items ?? new[] { shape })
						foreach (object value in values ?? new object[0])
						{
							if (value is double)
								writer.Write((float)(double)value);
							else if (value is bool)
								writer.Write((bool)value ? 1 : 0);
							else if (value is byte[])
							{
								writer.Write(((byte[])value).Length);
								writer.Write((byte[])value);
							}
							else
								writer.Write((int)value);
						}
					writer.Flush();
					return stream.ToArray();
				}
			}

			private void OnChanged()
			{
				Changed?.Invoke(this, EventArgs.Empty);
			}

			public unsafe void SetPointCloud(void* data, int dataSize, int width, int height) { SetSingle(Primitive3DType.TriMesh2DStreamSingle, "Point3DGrid", width, height, Copy(data, dataSize)); }
			public unsafe void SetSurface(int width, int height, int type, int pitch, void* data, int dataSize,
				double xOffset, double xScale, double yOffset, double yScale, double zOffset, double zScale)
			{
				SetSingle(Primitive3DType.TriMesh2DStreamSingle, "Surface", width, height, type, pitch, Copy(data, dataSize), xOffset, xScale, yOffset, yScale, zOffset, zScale);
			}
			public unsafe void SetPath(void* data, int pointsCount, bool closed) { SetSingle(Primitive3DType.PathSingle, "Path", Copy(data, pointsCount * 8), closed); }
			public unsafe void SetRegion(void* data, int dataSize, int width, int height) { SetSingle(Primitive3DType.RegionSingle2D, "Region", width, height, Copy(data, dataSize)); }
			public void SetPlane(double a, double b, double c, double d) { SetSingle(Primitive3DType.PointCloudStreamSingle, "Plane3D", a, b, c, d); }
			public void SetCircle(double a, double b, double c, double x, double y, double z, double radius) { SetSingle(Primitive3DType.CircleSingle, "Circle3D", a, b, c, x, y, z, radius); }
			public void SetSphere(double x, double y, double z, double radius) { SetSingle(Primitive3DType.SphereSingle, "Sphere3D", x, y, z, radius); }
			public void SetPoint(double x, double y, double z) { SetSingle(Primitive3DType.PointProbeStreamSingle, "Point3D", x, y, z); }
			public void SetSegment(double x1, double y1, double z1, double x2, double y2, double z2) { SetSingle(Primitive3DType.SegmentSingle, "Segment3D", x1, y1, z1, x2, y2, z2); }
			public void SetSegment2D(double x1, double y1, double x2, double y2) { SetSingle(Primitive3DType.SegmentSingle2D, "Segment2D", x1, y1, x2, y2); }
			public void SetBox(double x, double y, double z, double width, double height, double depth) { SetSingle(Primitive3DType.BoxSingle, "Box3D", x, y, z, width, height, depth); }
			public void SetLine(double x, double y, double z, double dx, double dy, double dz) { SetSingle(Primitive3DType.LineSingle, "Line3D", x, y, z, dx, dy, dz); }

			public void SetPointArrayItem(int index, double x, double y, double z) { SetItem(index, "Point3D", x, y, z); }
			public unsafe void SetPathArrayItem(int index, void* data, int pointsCount, bool closed) { SetItem(index, "Path", Copy(data, pointsCount * 8), closed); }
			public unsafe void SetRegionArrayItem(int index, void* data, int dataSize, int width, int height) { SetItem(index, "Region", width, height, Copy(data, dataSize)); }
			public void SetSegmentArrayItem(int index, double x1, double y1, double z1, double x2, double y2, double z2) { SetItem(index, "Segment3D", x1, y1, z1, x2, y2, z2); }
			public void SetSegment2DArrayItem(int index, double x1, double y1, double x2, double y2) { SetItem(index, "Segment2D", x1, y1, x2, y2); }
			public void SetCircleArrayItem(int index, double a, double b, double c, double x, double y, double z, double radius) { SetItem(index, "Circle3D", a, b, c, x, y, z, radius); }
			public void SetSphereArrayItem(int index, double x, double y, double z, double radius) { SetItem(index, "Sphere3D", x, y, z, radius); }
			public void SetBoxArrayItem(int index, double x, double y, double z, double width, double height, double depth) { SetItem(index, "Box3D", x, y, z, width, height, depth); }
			public void SetLineArrayItem(int index, double x, double y, double z, double dx, double dy, double dz) { SetItem(index, "Line3D", x, y, z, dx, dy, dz); }
		}
	}
}

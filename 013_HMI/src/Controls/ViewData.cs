using System;
using System.Drawing;
using System.Windows.Forms;

namespace HMI.View3D
{
	/// <summary>
	/// A point of a 3D view.
	/// </summary>
	public struct Point3D
	{
		public Point3D(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public float X { get; }
		public float Y { get; }
		public float Z { get; }
	}
}

namespace HMI.Controls
{
	/// <summary>
	/// Mouse event of an image view, at a point in image coordinates.
	/// </summary>
	public class ImageMouseEventArgs : EventArgs
	{
		public ImageMouseEventArgs(MouseButtons button, float x, float y)
		{
			Button = button;
			X = x;
			Y = y;
		}

		public MouseButtons Button { get; }
		public float X { get; }
		public float Y { get; }
	}

	/// <summary>
	/// A point probed in a 3D view.
	/// </summary>
	public class Probe3DEventArgs : EventArgs
	{
		public Probe3DEventArgs(HMI.View3D.Point3D point)
		{
			Point = point;
		}

		public HMI.View3D.Point3D Point { get; }
	}

	/// <summary>
	/// Placement of an image view's coordinate system: translation, rotation angle and scale.
	/// Two systems are equal when all three are.
	/// </summary>
	public class CoordinateSystem
	{
		public PointF Translation { get; set; }
		public float RotationAngle { get; set; }
		public float Scale { get; set; } = 1.0f;

		public override bool Equals(object obj)
		{
			var other = obj as CoordinateSystem;
			return other != null && Translation == other.Translation && RotationAngle == other.RotationAngle && Scale == other.Scale;
		}

		public override int GetHashCode()
		{
			return Translation.GetHashCode() ^ RotationAngle.GetHashCode() ^ Scale.GetHashCode();
		}
	}
}

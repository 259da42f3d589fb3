/*
 * Holds a sphere by value as a center and a radius, with read-only X, Y and Z taken from the
 * center. Equals and the hash read both fields; == compares them with ==, so a NaN radius equals
 * itself only through Equals.
 */
using System;
using System.Diagnostics;

namespace BravaRex
{
	[DebuggerDisplay("Radius={Radius}, X={X}, Y={Y}, Z={Z}")]
	public partial struct Sphere3D
	{
		private Point3D m_center;
		private float m_radius;

		public static bool Equals(Sphere3D lhs, Sphere3D rhs)
		{
			return lhs.Equals(rhs);
		}

		public bool Equals(Sphere3D other)
		{
			return m_center.Equals(other.m_center) && m_radius.Equals(other.m_radius);
		}

		public override bool Equals(object obj)
		{
			if (obj is null)
				return false;
			if (GetType() != obj.GetType())
				return false;
			return Equals((Sphere3D)obj);
		}

		public override int GetHashCode()
		{
			return m_center.GetHashCode() ^ m_radius.GetHashCode();
		}

		public override string ToString()
		{
			Point3D center = Center;

			// Prints the center's own text, the radius, then the three coordinates again, each
			// separated by a comma.
			return string.Format("{0}, {1}, {2}, {3}, {4}", center, Radius, m_center.X, m_center.Y, m_center.Z);
		}

		public static bool operator ==(Sphere3D lhs, Sphere3D rhs)
		{
			return lhs.m_center == rhs.m_center && lhs.m_radius == rhs.m_radius;
		}

		public static bool operator !=(Sphere3D lhs, Sphere3D rhs)
		{
			return !(lhs == rhs);
		}

		public Sphere3D(Point3D center, float radius)
		{
			m_center = center;
			m_radius = radius;
		}

		public Point3D Center
		{
			get { return m_center; }
			set { m_center = value; }
		}

		public float Radius
		{
			get { return m_radius; }
			set { m_radius = value; }
		}

		/// <summary>
		/// Coordinates are read-only here; move the sphere by setting Center.
		/// </summary>
		public float X
		{
			get { return m_center.X; }
		}

		public float Y
		{
			get { return m_center.Y; }
		}

		public float Z
		{
			get { return m_center.Z; }
		}
	}
}

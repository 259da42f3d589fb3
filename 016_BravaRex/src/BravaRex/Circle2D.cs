/*
 * Value type for a circle given by a center point and a radius, with read-only X and Y taken from
 * the center. Equals uses Single.Equals, so two NaN radii are equal. The == operator uses float
 * ==, which treats NaN as unequal to itself. GetHashCode combines the same two fields that Equals
 * compares.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace BravaRex
{
	[DebuggerDisplay("Radius={Radius}, X={X}, Y={Y}")]
	public partial struct Circle2D
	{
		private Point2D m_center;
		private Single m_radius;

		/// <summary>
		/// Provides a strong equality guarantee. The operator == can be less exact.
		/// </summary>
		public static bool Equals(Circle2D lhs, Circle2D rhs)
		{
			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Provides a strong equality guarantee. The operator == can be less exact.
		/// </summary>
		public bool Equals(Circle2D other)
		{
			// Example: two circles with the same center and radius NaN are equal here but not
			// under ==.
			return m_center.Equals(other.m_center) && m_radius.Equals(other.m_radius) ? true : false;
		}

		public override bool Equals(object obj)
		{
			if (null == obj)
			{
				return false;
			}
			if (GetType() != obj.GetType())
			{
				return false;
			}
			return Equals((Circle2D)obj);
		}

		public override int GetHashCode()
		{
			// XOR of the two field hashes; equal circles always produce equal hashes.
			return m_center.GetHashCode() ^ m_radius.GetHashCode();
		}

		public override String ToString()
		{
			// The center appears twice: once as Point2D text, then as separate X and Y values.
			return String.Format("{0}, {1}, {2}, {3}", m_center, m_radius, m_center.X, m_center.Y);
		}

		public Point2D Center
		{
			get { return m_center; }
			set { m_center = value; }
		}

		public Single Radius
		{
			get { return m_radius; }
			set { m_radius = value; }
		}

		public Single X
		{
			get { return m_center.X; }
		}

		public Single Y
		{
			get { return m_center.Y; }
		}

		public static bool operator ==(Circle2D lhs, Circle2D rhs)
		{
			// Float comparison of the radius; -0.0 and 0.0 count as equal, NaN never does.
			return lhs.m_center == rhs.m_center && lhs.m_radius == rhs.m_radius;
		}

		public static bool operator !=(Circle2D lhs, Circle2D rhs)
		{
			return !(lhs == rhs);
		}
	}
}

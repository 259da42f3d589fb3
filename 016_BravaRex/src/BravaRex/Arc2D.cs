/*
 * Value type for a circular arc given by a center point, a radius, a start angle and a sweep
 * angle, all settable, with read-only X and Y taken from the center. Equality comes in two
 * strengths. Equals compares each Single with Single.Equals, which counts two NaN values as equal.
 * The == operator uses float ==, under which NaN never equals itself. GetHashCode combines the
 * same four fields that Equals compares.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace BravaRex
{
	[DebuggerDisplay("Radius={Radius}, StartAngle={StartAngle}, SweepAngle={SweepAngle}, X={X}, Y={Y}")]
	public partial struct Arc2D
	{
		private Point2D m_center;
		private Single m_radius;
		private Single m_startAngle;
		private Single m_sweepAngle;

		public Arc2D(Point2D center, Single radius, Single startAngle, Single sweepAngle)
		{
			m_center = center;
			m_radius = radius;
			m_startAngle = startAngle;
			m_sweepAngle = sweepAngle;
		}

		/// <summary>
		/// Provides a strong equality guarantee. The operator == can be less exact.
		/// </summary>
		public static bool Equals(Arc2D lhs, Arc2D rhs)
		{
			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Provides a strong equality guarantee. The operator == can be less exact.
		/// </summary>
		public bool Equals(Arc2D other)
		{
			// Example: two arcs that both have a NaN radius are equal here but unequal under ==;
			// 0.0 and -0.0 compare equal under both.
			return m_center.Equals(other.m_center) && m_radius.Equals(other.m_radius) && m_startAngle.Equals(other.m_startAngle) && m_sweepAngle.Equals(other.m_sweepAngle) ? true : false;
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
			return Equals((Arc2D)obj);
		}

		public override int GetHashCode()
		{
			// XOR makes the order of the fields irrelevant, so arcs that only swap their start and
			// sweep values hash alike; only equal values are required to hash alike.
			return m_center.GetHashCode() ^ m_startAngle.GetHashCode() ^ m_sweepAngle.GetHashCode() ^ m_radius.GetHashCode();
		}

		public override String ToString()
		{
			// The center is printed twice: once through Point2D's own text and again as separate X
			// and Y values.
			return String.Format("{0}, {1}, {2}, {3}, {4}, {5}", m_center, m_radius, m_startAngle, m_sweepAngle, m_center.X, m_center.Y);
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

		public Single StartAngle
		{
			get { return m_startAngle; }
			set { m_startAngle = value; }
		}

		public Single SweepAngle
		{
			get { return m_sweepAngle; }
			set { m_sweepAngle = value; }
		}

		public Single X
		{
			get { return m_center.X; }
		}

		public Single Y
		{
			get { return m_center.Y; }
		}

		public static bool operator ==(Arc2D lhs, Arc2D rhs)
		{
			// Field-by-field float comparison; a NaN in any Single field makes this false even
			// when both sides hold the same bits.
			return lhs.m_center == rhs.m_center && lhs.m_radius == rhs.m_radius && lhs.m_startAngle == rhs.m_startAngle && lhs.m_sweepAngle == rhs.m_sweepAngle;
		}

		public static bool operator !=(Arc2D lhs, Arc2D rhs)
		{
			return !(lhs == rhs);
		}
	}
}

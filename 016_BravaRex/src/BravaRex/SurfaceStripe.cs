/*
 * A mutable reference type describing a stripe between two points, with a width, a magnitude and a
 * polarity. Equality compares all five fields, GetHashCode mixes the same five, and op_Assign
 * copies them from another stripe into this one in place.
 */
using System;
using System.Diagnostics;

namespace BravaRex
{
	[DebuggerDisplay("Width={Width}, Magnitude={Magnitude}")]
	public partial class SurfaceStripe1D
	{
		private Point3D  m_point1;
		private Point3D  m_point2;
		private float    m_width;
		private float    m_magnitude;
		private SurfaceStripePolarity m_polarity;

		public SurfaceStripe1D(Point3D point1, Point3D point2, float width, float magnitude,
			SurfaceStripePolarity polarity)
		{
			m_point1 = point1;
			m_point2 = point2;
			m_width = width;
			m_magnitude = magnitude;
			m_polarity = polarity;
		}

		public static bool Equals(SurfaceStripe1D lhs, SurfaceStripe1D rhs) 
		{
			// Two nulls count as equal; a null on only one side does not.
			if (lhs == null) return rhs == null;
			return lhs.Equals(rhs);
		}

		public bool Equals(SurfaceStripe1D other)
		{
			if (other == null) return false;

			if (m_point1.Equals(other.m_point1) && m_point2.Equals(other.m_point2)
				&& m_width.Equals(other.m_width)
				&& m_magnitude.Equals(other.m_magnitude)
				&& m_polarity.Equals(other.m_polarity))
			{
				return true;
			}
			else
			{ return false; }
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;

			var lhsType = GetType();
			var rhsType = obj.GetType();

			// Requires the exact runtime type, so through this overload a subclass instance never
			// equals a base one.
			if (lhsType != rhsType) return false;

			return Equals((SurfaceStripe1D)obj);
		}

		public override int GetHashCode()
		{
			var hash3 = m_width.GetHashCode();
			var hash2 = m_magnitude.GetHashCode();
			var hash1_2 = m_polarity.GetHashCode() ^ m_point2.GetHashCode();
			var hash1_1 = m_point1.GetHashCode() ^ hash1_2;

			// int.GetHashCode returns the value itself, so the result is a plain XOR of all five
			// field hashes. Setting any property changes it, so a stripe used as a hash key must
			// not be modified.
			return hash3.GetHashCode() ^ (hash2 ^ hash1_1);
		}

		public float Magnitude { get { return m_magnitude; } set { m_magnitude = value; } }
		public Point3D Point1 { get { return m_point1; } set { m_point1 = value; } }
		public Point3D Point2 { get { return m_point2; } set { m_point2 = value; } }
		public SurfaceStripePolarity Polarity { get { return m_polarity; } set { m_polarity = value; } }
		public float Width { get { return m_width; } set { m_width = value; } }

		/// <summary>
		/// Other references to this object see the copied values; rhs must not be null.
		/// </summary>
		public void op_Assign(SurfaceStripe1D rhs)
		{
			m_point1 = rhs.m_point1;
			m_point2 = rhs.m_point2;
			m_width = rhs.m_width;
			m_magnitude = rhs.m_magnitude;
			m_polarity = rhs.m_polarity;
		}
	}
}

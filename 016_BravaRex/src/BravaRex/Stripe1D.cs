/*
 * Holds a mutable record of one stripe: two points, width, magnitude, polarity and two positions.
 * Equals compares all seven fields, the hash XORs all seven, and op_Assign overwrites all seven
 * from another instance.
 */
using System;
using System.Diagnostics;

namespace BravaRex
{
	[DebuggerDisplay("Width={Width}, Magnitude={Magnitude}, Position1={Position1}, Position2={Position2}")]
	public partial class Stripe1D
	{
		private Point2D m_point1;
		private Point2D m_point2;
		private float m_width;
		private float m_magnitude;
		private Polarity m_polarity;
		private float m_position1;
		private float m_position2;

		public static bool Equals(Stripe1D lhs, Stripe1D rhs)
		{
			// Two nulls are equal; a null and an instance are not.
			return lhs is null ? rhs is null : lhs.Equals(rhs);
		}

		public bool Equals(Stripe1D other)
		{
			return other != null && m_point1.Equals(other.m_point1) && m_point2.Equals(other.m_point2) && m_width.Equals(other.m_width) && m_magnitude.Equals(other.m_magnitude) && m_polarity.Equals(other.m_polarity) && m_position1.Equals(other.m_position1) && m_position2.Equals(other.m_position2);
		}

		public override bool Equals(object obj)
		{
			if (obj is null)
				return false;
			// The exact runtime type is required, so a subclass instance never equals a Stripe1D.
			if (GetType() != obj.GetType())
				return false;
			return Equals((Stripe1D)obj);
		}

		public override int GetHashCode()
		{
			// XOR ignores order and cancels equal hashes: swapping Position1 and Position2 keeps
			// the hash, and with both at 3.5 their two terms cancel to 0.
			return m_width.GetHashCode() ^ m_magnitude.GetHashCode() ^ m_position1.GetHashCode() ^ m_position2.GetHashCode()
				^ m_point1.GetHashCode() ^ m_polarity.GetHashCode() ^ m_point2.GetHashCode();
		}

		public Stripe1D(Point2D point1, Point2D point2, float width, float magnitude, Polarity polarity, float position1, float position2)
		{
			m_point1 = point1;
			m_point2 = point2;
			m_width = width;
			m_magnitude = magnitude;
			m_polarity = polarity;
			m_position1 = position1;
			m_position2 = position2;
		}

		/// <summary>
		/// rhs must not be null; a field added to the class needs a line here, in Equals and in the
		/// hash.
		/// </summary>
		public void op_Assign(Stripe1D rhs)
		{
			m_point1 = rhs.m_point1;
			m_point2 = rhs.m_point2;
			m_width = rhs.m_width;
			m_magnitude = rhs.m_magnitude;
			m_polarity = rhs.m_polarity;
			m_position1 = rhs.m_position1;
			m_position2 = rhs.m_position2;
		}

		public float Magnitude
		{
			get { return m_magnitude; }
			set { m_magnitude = value; }
		}

		public Point2D Point1
		{
			get { return m_point1; }
			set { m_point1 = value; }
		}

		public Point2D Point2
		{
			get { return m_point2; }
			set { m_point2 = value; }
		}

		public Polarity Polarity
		{
			get { return m_polarity; }
			set { m_polarity = value; }
		}

		public float Position1
		{
			get { return m_position1; }
			set { m_position1 = value; }
		}

		public float Position2
		{
			get { return m_position2; }
			set { m_position2 = value; }
		}

		public float Width
		{
			get { return m_width; }
			set { m_width = value; }
		}
	}
}

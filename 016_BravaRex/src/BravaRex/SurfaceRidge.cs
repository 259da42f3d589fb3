/*
 * A mutable value type holding a point, a float magnitude and a polarity. Equality is field by
 * field through Equals and ==, and the hash is built from the same three fields.
 */
using System;
using System.Diagnostics;

namespace BravaRex
{
	[DebuggerDisplay("Magnitude={Magnitude}, IsDefault={IsDefault}")]
	public partial struct SurfaceRidge1D
	{
		private Point3D m_point;
		private float m_magnitude;
		private  SurfaceRidgePolarity m_polarity;

		public SurfaceRidge1D(Point3D point, float magnitude, SurfaceRidgePolarity polarity)
		{
			m_point = point;
			m_magnitude = magnitude;
			m_polarity = polarity;
		}

		public static bool Equals(SurfaceRidge1D lhs, SurfaceRidge1D rhs) { return lhs.Equals(rhs); }
		public bool Equals(SurfaceRidge1D other)
		{
			if (m_point.Equals(other.m_point)
				&& m_magnitude.Equals(other.m_magnitude)
				&& m_polarity.Equals(other.m_polarity))
				return true;
			else
				return false;
		}

		public override bool Equals(object obj)
		{
			// The boxed argument may be null, and the exact type check after it means the unboxing
			// cast on the last line cannot throw.
			if (object.ReferenceEquals(null, obj)) return false;

			var lhsType = GetType();
			var rhsType = obj.GetType();

			if (lhsType != rhsType) return false;

			return Equals((SurfaceRidge1D)obj);
		}

		/// <summary>
		/// XOR of the three field hashes, so ridges whose fields are equal hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			var hash0 = m_magnitude.GetHashCode();
			var hash1 = m_polarity.GetHashCode() ^ m_point.GetHashCode();

			return hash0 ^ hash1;
		}

		public override String ToString()
		{
			return $"{Point}, {Magnitude}, {Polarity}";
		}

		/// <summary>
		/// True only when all three fields match the static Default value.
		/// </summary>
		public bool IsDefault { get { return this.Equals(Default); } }

		public float Magnitude { get { return m_magnitude; } set { m_magnitude = value; } }
		public Point3D Point { get { return m_point; } set { m_point = value; } }
		public SurfaceRidgePolarity Polarity { get { return m_polarity; } set { m_polarity = value; } }

		/// <summary>
		/// Compares with == instead of Equals, so a NaN magnitude makes a ridge unequal to itself
		/// here although Equals(SurfaceRidge1D) reports it equal.
		/// </summary>
		public static bool operator ==(SurfaceRidge1D lhs, SurfaceRidge1D rhs)
		{
			return lhs.m_point == rhs.m_point
				  && lhs.m_magnitude == rhs.m_magnitude
				  && lhs.m_polarity == rhs.m_polarity;
		}

		public static bool operator !=(SurfaceRidge1D lhs, SurfaceRidge1D rhs){ return !(lhs == rhs); }
	};
}

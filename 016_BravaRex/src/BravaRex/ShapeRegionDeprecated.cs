/*
 * Holds a mutable frame and mask pair; both Equals forms and the hash read both fields, and
 * op_Assign overwrites both from another instance.
 */
using System;

namespace BravaRex
{
	/// <summary>
	/// Value-compared by frame and mask.
	/// </summary>
	public partial class ShapeRegionDeprecated
	{
		private Rectangle2D m_frame;
		private RectangularRoiMask m_mask;

		public static bool Equals(ShapeRegionDeprecated lhs, ShapeRegionDeprecated rhs)
		{
			// Two nulls are equal; a null and an instance are not.
			return lhs is null ? rhs is null : lhs.Equals(rhs);
		}

		public bool Equals(ShapeRegionDeprecated other)
		{
			if (other is null)
				return false;
			return (m_frame.Equals(other.m_frame) && m_mask.Equals(other.m_mask));
		}

		public override bool Equals(object obj)
		{
			if (obj is null)
				return false;
			// The exact runtime type is required, so subclasses never equal this type.
			if (GetType() != obj.GetType())
				return false;
			return Equals((ShapeRegionDeprecated)obj);
		}

		public override int GetHashCode()
		{
			// XOR of the two field hashes, the same fields Equals reads.
			return m_mask.GetHashCode() ^ m_frame.GetHashCode();
		}

		public ShapeRegionDeprecated(Rectangle2D frame, RectangularRoiMask mask)
		{
			m_frame = frame;
			m_mask = mask;
		}

		public void op_Assign(ShapeRegionDeprecated rhs)
		{
			m_frame = rhs.m_frame;
			m_mask = rhs.m_mask;
		}

		public Rectangle2D Frame
		{
			get { return m_frame; }
			set { m_frame = value; }
		}

		public RectangularRoiMask Mask
		{
			get { return m_mask; }
			set { m_mask = value; }
		}
	}
}

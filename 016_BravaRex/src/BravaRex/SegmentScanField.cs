/*
 * Holds an axis segment with a width by value. Equals and the hash read both fields; == and !=
 * compare them with ==, which for floats differs on NaN: a NaN width equals itself through Equals
 * but not through ==.
 */
using System;
using System.Diagnostics;

namespace BravaRex
{
	[DebuggerDisplay("Width={Width}, IsDefault={IsDefault}")]
	public partial struct SegmentScanField
	{
		private Segment2D m_axis;
		private float m_width;

		public static bool Equals(SegmentScanField lhs, SegmentScanField rhs)
		{
			return lhs.Equals(rhs);
		}

		public bool Equals(SegmentScanField other)
		{
			return m_axis.Equals(other.m_axis) && m_width.Equals(other.m_width);
		}

		public override bool Equals(object obj)
		{
			if (obj is null)
				return false;
			if (GetType() != obj.GetType())
				return false;
			return Equals((SegmentScanField)obj);
		}

		public override int GetHashCode()
		{
			return m_axis.GetHashCode() ^ m_width.GetHashCode();
		}

		public override string ToString()
		{
			Segment2D axis = Axis;
			// Printed as the axis text, a comma and the width.
			return string.Format("{0}, {1}", axis, Width);
		}

		public static bool operator ==(SegmentScanField lhs, SegmentScanField rhs)
		{
			return lhs.m_axis == rhs.m_axis && lhs.m_width == rhs.m_width;
		}

		public static bool operator !=(SegmentScanField lhs, SegmentScanField rhs)
		{
			return !(lhs == rhs);
		}

		public SegmentScanField(Segment2D axis, float width)
		{
			m_axis = axis;
			m_width = width;
		}

		public Segment2D Axis
		{
			get { return m_axis; }
			set { m_axis = value; }
		}

		public float Width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		/// <summary>
		/// Checks against Default through Equals, so the NaN rule of Equals applies here, not that
		/// of ==.
		/// </summary>
		public bool IsDefault => Equals(Default);
	}
}

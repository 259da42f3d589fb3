/*
 * Mutable reference type that pairs an Arc2D axis with a width. Equality is by value over both
 * fields, through Arc2D.Equals and Single.Equals. op_Assign copies another field's values into
 * this same object, so every reference to it sees the new values.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace BravaRex
{
	[DebuggerDisplay("Width={Width}")]
	public partial class ArcFittingField
	{
		private Arc2D m_axis;
		private Single m_width;

		public ArcFittingField(Arc2D axis, Single width)
		{
			m_axis = axis;
			m_width = width;
		}
		/// <summary>
		/// Provides a strong equality guarantee. The operator == can be less exact.
		/// </summary>
		public static bool Equals(ArcFittingField lhs, ArcFittingField rhs)
		{
			// A null lhs is equal only to a null rhs; otherwise the check is delegated to the
			// instance method.
			return (null == lhs) ? (null == rhs) : lhs.Equals(rhs);
		}

		/// <summary>
		/// Provides a strong equality guarantee. The operator == can be less exact.
		/// </summary>
		public bool Equals(ArcFittingField other)
		{
			if (other == null)
			{
				return false;
			}
			// Uses the strong Equals of Arc2D and Single, so NaN widths and NaN arc values count
			// as equal.
			return m_axis.Equals(other.m_axis) && m_width.Equals(other.m_width) ? true : false;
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
			return Equals((ArcFittingField)obj);
		}

		public override int GetHashCode()
		{
			return m_axis.GetHashCode() ^ m_width.GetHashCode();
		}

		public Arc2D Axis
		{
			get { return m_axis; }
			set { m_axis = value; }
		}

		public Single Width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		/// <summary>
		/// Overwrites this instance in place rather than replacing the reference; a null rhs throws
		/// NullReferenceException.
		/// </summary>
		[SpecialName]
		public unsafe void op_Assign(ArcFittingField rhs)
		{
			this.m_axis = rhs.m_axis;
			this.m_width = rhs.m_width;
		}
	}
}

/*
 * Holds a 2D coordinate frame as an origin point, an angle and a scale, with value equality over
 * all three fields. Equals, GetHashCode and the == operator all read the same three fields.
 * IsDefault compares the frame against the Default instance, and a Point2D converts implicitly
 * into a frame built around it as origin.
 */
namespace BravaRex {
	[System.Diagnostics.DebuggerDisplay("Angle={Angle}, Scale={Scale}, X={X}, Y={Y}, IsDefault={IsDefault}")]
	public partial struct CoordinateSystem2D
	{
		private BravaRex.Point2D m_origin;
		private float m_angle;
		private float m_scale;

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool Equals(BravaRex.CoordinateSystem2D lhs, BravaRex.CoordinateSystem2D rhs)
		{
			return lhs.Equals(rhs);
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool Equals(BravaRex.CoordinateSystem2D other)
		{
			// Uses float.Equals for angle and scale, so two NaN angles count as equal here, while
			// operator == below uses == and treats them as unequal.
			return (m_origin.Equals(other.m_origin) && m_angle.Equals(other.m_angle) && m_scale.Equals(other.m_scale)) != false;
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			System.Type objType = obj.GetType();

			if (GetType() != objType)
				return false;

			return Equals((BravaRex.CoordinateSystem2D)obj);
		}

		public override int GetHashCode()
		{
			// Combines the three field hashes with XOR, so the result does not depend on the order
			// in which they are combined.
			int hash = m_origin.GetHashCode() ^ m_scale.GetHashCode();
			return m_angle.GetHashCode() ^ hash;
		}

		public override string ToString()
		{
			// The origin appears twice: once through its own ToString and again as separate X and
			// Y values.
			return string.Format("{0}, {1}, {2}, {3}, {4}", m_origin, m_angle, m_scale, m_origin.X, m_origin.Y);
		}

		public float Angle
		{
			get
			{
				return m_angle;
			}
			set
			{
				m_angle = value;
			}
		}

		public bool IsDefault
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				// This is a full three-field comparison with Default, so a frame with a default
				// origin but a changed angle or scale is not default.
				BravaRex.CoordinateSystem2D def = Default;
				return Equals(def);
			}
		}

		public BravaRex.Point2D Origin
		{
			get
			{
				return m_origin;
			}
			set
			{
				m_origin = value;
			}
		}

		public float Scale
		{
			get
			{
				return m_scale;
			}
			set
			{
				m_scale = value;
			}
		}

		public float X
		{
			get
			{
				return m_origin.X;
			}
		}

		public float Y
		{
			get
			{
				return m_origin.Y;
			}
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool operator ==(BravaRex.CoordinateSystem2D lhs, BravaRex.CoordinateSystem2D rhs)
		{
			return (lhs.m_origin == rhs.m_origin && lhs.m_angle == rhs.m_angle && lhs.m_scale == rhs.m_scale) != false;
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool operator !=(BravaRex.CoordinateSystem2D lhs, BravaRex.CoordinateSystem2D rhs)
		{
			return (lhs == rhs) == false;
		}

		public static implicit operator BravaRex.CoordinateSystem2D(BravaRex.Point2D origin)
		{
			return new BravaRex.CoordinateSystem2D(origin);
		}
	}
}

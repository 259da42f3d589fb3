/*
 * A line segment stored as two endpoints, with value equality that depends on endpoint order, an
 * order-independent XOR hash and a Euclidean length.
 */
namespace BravaRex {
	[System.Diagnostics.DebuggerDisplay("X1={X1}, Y1={Y1}, X2={X2}, Y2={Y2}, Length={Length}")]
	public partial struct Segment2D
	{
		private BravaRex.Point2D m_point1;
		private BravaRex.Point2D m_point2;

		public Segment2D(BravaRex.Point2D point1, BravaRex.Point2D point2)
		{
			m_point1 = point1;
			m_point2 = point2;
		}

		public Segment2D(float x1, float y1, float x2, float y2)
			: this(new BravaRex.Point2D(x1, y1), new BravaRex.Point2D(x2, y2))
		{
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool Equals(BravaRex.Segment2D lhs, BravaRex.Segment2D rhs)
		{
			return lhs.Equals(rhs);
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool Equals(BravaRex.Segment2D other)
		{
			// Endpoint order matters: (A, B) does not equal (B, A).
			return (m_point1.Equals(other.m_point1) && m_point2.Equals(other.m_point2)) != false;
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			System.Type objType = obj.GetType();

			if (GetType() != objType)
				return false;

			return Equals((BravaRex.Segment2D)obj);
		}

		public override int GetHashCode()
		{
			// XOR makes the hash ignore endpoint order, so a segment and its reverse hash alike
			// even though they are unequal, and a segment whose two points hash alike gets 0.
			return m_point2.GetHashCode() ^ m_point1.GetHashCode();
		}

		public override string ToString()
		{
			// Prints both points and then their four coordinates separately.
			return
				string.Format("{0}, {1}, {2}, {3}, {4}, {5}", m_point1, m_point2, m_point1.X, m_point1.Y, m_point2.X, m_point2.Y);
		}

		public BravaRex.Point2D Point1
		{
			get
			{
				return m_point1;
			}
			set
			{
				m_point1 = value;
			}
		}

		public BravaRex.Point2D Point2
		{
			get
			{
				return m_point2;
			}
			set
			{
				m_point2 = value;
			}
		}

		public float X1
		{
			get
			{
				return m_point1.X;
			}
		}

		public float X2
		{
			get
			{
				return m_point2.X;
			}
		}

		public float Y1
		{
			get
			{
				return m_point1.Y;
			}
		}

		public float Y2
		{
			get
			{
				return m_point2.Y;
			}
		}

		public float Length
		{
			get
			{
				// Differences are squared in float, and the root is taken in double before
				// narrowing back; for (0, 0) to (3, 4) this gives sqrt(9 + 16) = 5.
				float dx = m_point2.X - m_point1.X;
				float dy = m_point2.Y - m_point1.Y;
				return (float)System.Math.Sqrt(dx * dx + dy * dy);
			}
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool operator ==(BravaRex.Segment2D lhs, BravaRex.Segment2D rhs)
		{
			// Uses Point2D's == operator, unlike Equals, which calls Point2D.Equals.
			return (lhs.m_point1 == rhs.m_point1 && lhs.m_point2 == rhs.m_point2) != false;
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool operator !=(BravaRex.Segment2D lhs, BravaRex.Segment2D rhs)
		{
			return (lhs == rhs) == false;
		}
	}
}

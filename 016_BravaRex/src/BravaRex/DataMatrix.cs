/*
 * A mutable holder for a data matrix's position, text and type. Equality and hashing cover all
 * three fields, and op_Assign copies them from another instance.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BravaRex {
	[DebuggerDisplay("Text={Text}")]
	public partial class DataMatrix
	{
		public DataMatrix(BravaRex.Rectangle2D position, string text, BravaRex.DataMatrixType type)
		{
			m_position = position;
			m_text = text;
			m_type = type;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Equals(BravaRex.DataMatrix lhs, BravaRex.DataMatrix rhs)
		{
			return lhs == null ? rhs == null : lhs.Equals(rhs);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Equals(BravaRex.DataMatrix other)
		{
			if (other == null)
				return false;

			// Null texts compare without throwing; two nulls are equal.
			return (m_position.Equals(other.m_position) && string.Equals(m_text, other.m_text) && m_type.Equals(other.m_type)) != false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			// Requires the exact same runtime type, so an instance of a derived type never equals
			// a base one.
			if (GetType() != obj.GetType())
				return false;

			return Equals((BravaRex.DataMatrix)obj);
		}

		public override int GetHashCode()
		{
			// The hash uses XOR over type, text and position. A null text hashes as 0.
			var textHashCode = m_type.GetHashCode() ^ (m_text == null ? 0 : m_text.GetHashCode());
			return m_position.GetHashCode() ^ textHashCode;
		}

		/// <summary>
		/// Equals and GetHashCode read this field, so changing it while the object sits in a
		/// hash-based collection breaks lookups.
		/// </summary>
		public BravaRex.Rectangle2D Position
		{
			get
			{
				return m_position;
			}
			set
			{
				m_position = value;
			}
		}

		public string Text
		{
			get
			{
				return m_text;
			}
			set
			{
				m_text = value;
			}
		}

		public BravaRex.DataMatrixType Type
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}

		[SpecialName]
		public void op_Assign(BravaRex.DataMatrix rhs)
		{
			// Copies each field from rhs; a null rhs throws NullReferenceException on the first
			// access.
			m_position = rhs.m_position;
			m_text = rhs.m_text;
			m_type = rhs.m_type;
		}
		BravaRex.Rectangle2D m_position;
		string m_text;
		BravaRex.DataMatrixType m_type;
	}
}

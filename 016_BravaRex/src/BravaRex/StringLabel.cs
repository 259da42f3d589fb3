/*
 * Holds text placed at a 2D position, by value; equality and the hash read both fields, with text
 * compared by content and a null text allowed.
 */
using System;
using System.Diagnostics;

namespace BravaRex
{
	[DebuggerDisplay("Text={Text}")]
	public partial struct StringLabel
	{
		private string m_text;
		private Point2D m_position;

		public static bool Equals(StringLabel lhs, StringLabel rhs)
		{
			// Struct arguments cannot be null, so no null check is needed.
			return lhs.Equals(rhs);
		}

		public bool Equals(StringLabel other)
		{
			// Null texts compare equal here, as they do with == below.
			return string.Equals(m_text, other.m_text) && m_position.Equals(other.m_position);
		}

		public override bool Equals(object obj)
		{
			if (obj is null)
				return false;
			if (GetType() != obj.GetType())
				return false;
			return Equals((StringLabel)obj);
		}

		public override int GetHashCode()
		{
			// A null text hashes as zero.
			return (m_text == null ? 0 : m_text.GetHashCode()) ^ m_position.GetHashCode();
		}

		public override string ToString()
		{
			Point2D position = Position;
			// A null text prints as empty, giving just a comma and the position.
			return string.Format("{0}, {1}", m_text, position);
		}

		public static bool operator ==(StringLabel lhs, StringLabel rhs)
		{
			// String == compares content ordinally, like string.Equals, so both equality forms
			// agree on the text.
			return lhs.m_text == rhs.m_text && lhs.m_position == rhs.m_position;
		}

		public static bool operator !=(StringLabel lhs, StringLabel rhs)
		{
			return !(lhs == rhs);
		}

		public StringLabel(string text, Point2D position)
		{
			m_text = text;
			m_position = position;
		}

		public Point2D Position
		{
			get { return m_position; }
			set { m_position = value; }
		}

		public string Text
		{
			get { return m_text; }
			set { m_text = value; }
		}
	}
}

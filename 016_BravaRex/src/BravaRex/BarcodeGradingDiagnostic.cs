/*
 * Value type that pairs a barcode grading error with a text description. Both equality forms
 * compare the error and then the description by ordinal string value, and a null description
 * equals only another null. IsDefault compares the current value with the static Default through
 * Equals. The hash treats a null description as zero.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace BravaRex
{
	[DebuggerDisplay("Description={Description}, IsDefault={IsDefault}")]
	public partial struct BarcodeGradingDiagnostic
	{
		private BarcodeGradingError m_gradingError;
		private String m_description;

		public BarcodeGradingDiagnostic(BarcodeGradingError gradingError, String description)
		{
			m_gradingError = gradingError;
			m_description = description;
		}
		/// <summary>
		/// Provides a strong equality guarantee. The operator == can be less exact.
		/// </summary>
		public static bool Equals(BarcodeGradingDiagnostic lhs, BarcodeGradingDiagnostic rhs)
		{
			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Provides a strong equality guarantee. The operator == can be less exact.
		/// </summary>
		public bool Equals(BarcodeGradingDiagnostic other)
		{
			// String.Equals is null-safe and ordinal, so "A" and "a" differ and two null
			// descriptions match.
			return m_gradingError.Equals(other.m_gradingError) && String.Equals(m_description, other.m_description) ? true : false;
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
			return Equals((BarcodeGradingDiagnostic)obj);
		}

		public override int GetHashCode()
		{
			// A null description adds nothing. Example: error E with a null description hashes
			// exactly as E.GetHashCode().
			return m_gradingError.GetHashCode() ^ (m_description == null ? 0 : m_description.GetHashCode());
		}

		public override String ToString()
		{
			// A null description formats as an empty string after the comma.
			return String.Format("{0}, {1}", m_gradingError, m_description);
		}

		public String Description
		{
			get { return m_description; }
			set { m_description = value; }
		}

		public BarcodeGradingError GradingError
		{
			get { return m_gradingError; }
			set { m_gradingError = value; }
		}

		/// <summary>
		/// Recomputed on every read, so a change to either property can flip the result.
		/// </summary>
		public Boolean IsDefault
		{
			get
			{
				BarcodeGradingDiagnostic def = Default;
				return Equals(def);
			}
		}

		public static bool operator ==(BarcodeGradingDiagnostic lhs, BarcodeGradingDiagnostic rhs)
		{
			// The string == operator also compares ordinal values, so here it gives the same
			// answer as Equals.
			return lhs.m_gradingError == rhs.m_gradingError && lhs.m_description == rhs.m_description;
		}

		public static bool operator !=(BarcodeGradingDiagnostic lhs, BarcodeGradingDiagnostic rhs)
		{
			return !(lhs == rhs);
		}
	}
}

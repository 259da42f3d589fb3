using System;
using System.Diagnostics;
using System.Drawing.Design;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace BravaRex {
	/// <summary>
	/// Range of valid values
	/// </summary>
	[DebuggerDisplay("MinValue={MinValue}, MaxValue={MaxValue}, IsEmptyInterval={IsEmptyInterval}")]
	public partial struct ValueLimits_f64 {
		/// <summary>
		/// Nullable bounds: a missing value means that side of the range has no limit.
		/// </summary>
		private double? m_minValue;
		private double? m_maxValue;

		/// <summary>
		/// Initializes a new instance of the ValueLimits_f64 struct.
		/// </summary>
		/// <param name="minValue">The minimum allowed value.</param>
		/// <param name="maxValue">The maximum allowed value.</param>
		public ValueLimits_f64(double? minValue, double? maxValue) {
			m_minValue = minValue;
			m_maxValue = maxValue;
		}

		/// <summary>
		/// Determines whether the specified ValueLimits_f64 instances are equal.
		/// </summary>
		/// <param name="lhs">The left-hand side ValueLimits_f64</param>
		/// <param name="rhs">The right-hand side ValueLimits_f64</param>
		/// <returns>true if the specified ValueLimits_f64 instances are equal</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Equals(ValueLimits_f64 lhs, ValueLimits_f64 rhs) {
			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Determines whether the specified ValueLimits_f64 instances are equal.
		/// </summary>
		/// <param name="other">ValueLimits_f64 to compare to the current ValueLimits_f64</param>
		/// <returns>true if the specified ValueLimits_f64 instance is equal to the current ValueLimits_f64, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Equals(ValueLimits_f64 other) {
			// Nullable<double>.Equals treats two missing values as equal and two NaN values as
			// equal.
			return m_minValue.Equals(other.m_minValue) && m_maxValue.Equals(other.m_maxValue);
		}

		/// <summary>
		/// Determines whether the specified ValueLimits_f64 instances are equal.
		/// </summary>
		/// <param name="obj">Object to compare to current object</param>
		/// <returns>true if the specified ValueLimits_f64 instance is equal to the current ValueLimits_f64, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Equals(object obj) {
			if (null == obj) {
				return false;
			}
			Type otherType = obj.GetType();
			if (this.GetType() != otherType) {
				return false;
			}
			return Equals((ValueLimits_f64)obj);
		}

		/// <summary>
		/// Determines whether the specified ValueLimits_f64 instances are not equal.
		/// </summary>
		/// <param name="lhs">The left-hand side ValueLimits_f64</param>
		/// <param name="rhs">The right-hand side ValueLimits_f64</param>
		/// <returns>true if the specified ValueLimits_f64 instances are not equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator !=(ValueLimits_f64 lhs, ValueLimits_f64 rhs) {
			// Defined through == so the two operators can never disagree.
			return !(lhs == rhs);
		}

		/// <summary>
		/// Determines whether the specified ValueLimits_f64 instances are equal.
		/// </summary>
		/// <param name="lhs">The left-hand side ValueLimits_f64</param>
		/// <param name="rhs">The right-hand side ValueLimits_f64</param>
		/// <returns>true if the specified ValueLimits_f64 instances are equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator ==(ValueLimits_f64 lhs, ValueLimits_f64 rhs) {
			// Uses Equals rather than double comparison, so NaN bounds compare equal here,
			// matching Equals and GetHashCode.
			return lhs.m_minValue.Equals(rhs.m_minValue) && lhs.m_maxValue.Equals(rhs.m_maxValue);
		}
		/// <summary>
		/// Computes a hash code for this instance.
		/// </summary>
		/// <returns>32 bit hash value</returns>
		public override int GetHashCode() {
			// XOR makes the hash symmetric in the two bounds; swapping min and max gives the same
			// hash, which is allowed because those values are simply unequal.
			int hash = m_maxValue.GetHashCode();
			hash ^= m_minValue.GetHashCode();
			return hash;
		}
		/// <summary>
		/// Get a string representation of the value.
		/// </summary>
		/// <returns>A string representation of the value.</returns>
		public override string ToString() {
			// A missing bound formats as an empty string, e.g. min 1.5 and no max gives "1.5, ".
			return string.Format("{0}, {1}", MinValue, MaxValue);
		}
		/// <summary>The maximum allowed value.</summary>
		public double? MaxValue {
			get {
				return m_maxValue;
			}
			set {
				m_maxValue = value;
			}
		}
		/// <summary>The minimum allowed value.</summary>
		public double? MinValue {
			get {
				return m_minValue;
			}
			set {
				m_minValue = value;
			}
		}
	}
}

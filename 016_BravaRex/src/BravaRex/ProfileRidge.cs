using System;
using System.Diagnostics;
using System.Drawing.Design;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex {
	/// <summary>
	/// 1-D profile ridge characterization
	/// </summary>
	[DebuggerDisplay("Point={Point}, Magnitude={Magnitude}, IsDefault={IsDefault}")]
	public partial struct ProfileRidge {
		private float m_point;
		private float m_magnitude;
		private Polarity m_polarity;

		/// <summary>
		/// Initializes a new instance of the ProfileRidge struct.
		/// </summary>
		/// <param name="point">The measured point of the Ridge in the profile.</param>
		/// <param name="magnitude">The Ridge magnitude.</param>
		/// <param name="polarity">The Ridge polarity.</param>
		public ProfileRidge(float point, float magnitude, Polarity polarity) {
			m_point = point;
			m_magnitude = magnitude;
			m_polarity = polarity;
		}

		/// <summary>
		/// Determines whether the specified ProfileRidge instances are equal.
		/// </summary>
		/// <param name="lhs">The left-hand side ProfileRidge</param>
		/// <param name="rhs">The right-hand side ProfileRidge</param>
		/// <returns>true if the specified ProfileRidge instances are equal</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Equals(ProfileRidge lhs, ProfileRidge rhs) {
			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Determines whether the specified ProfileRidge instances are equal.
		/// </summary>
		/// <param name="other">ProfileRidge to compare to the current ProfileRidge</param>
		/// <returns>true if the specified ProfileRidge instance is equal to the current ProfileRidge, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Equals(ProfileRidge other) {
			// float.Equals treats NaN as equal to NaN, unlike the == operator.
			return m_point.Equals(other.m_point) && m_magnitude.Equals(other.m_magnitude) && m_polarity.Equals(other.m_polarity);
		}

		/// <summary>
		/// Determines whether the specified ProfileRidge instances are equal.
		/// </summary>
		/// <param name="obj">Object to compare to current object</param>
		/// <returns>true if the specified ProfileRidge instance is equal to the current ProfileRidge, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Equals(object obj) {
			if (null == obj) {
				return false;
			}
			Type otherType = obj.GetType();
			if (this.GetType() != otherType) {
				return false;
			}
			return Equals((ProfileRidge)obj);
		}

		/// <summary>
		/// Determines whether the specified ProfileRidge instances are not equal.
		/// </summary>
		/// <param name="lhs">The left-hand side ProfileRidge</param>
		/// <param name="rhs">The right-hand side ProfileRidge</param>
		/// <returns>true if the specified ProfileRidge instances are not equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator !=(ProfileRidge lhs, ProfileRidge rhs) {
			// Defined through == so the two operators never disagree with each other.
			return !(lhs == rhs);
		}

		/// <summary>
		/// Determines whether the specified ProfileRidge instances are equal.
		/// </summary>
		/// <param name="lhs">The left-hand side ProfileRidge</param>
		/// <param name="rhs">The right-hand side ProfileRidge</param>
		/// <returns>true if the specified ProfileRidge instances are equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator ==(ProfileRidge lhs, ProfileRidge rhs) {
			// Uses float ==, so a ridge holding NaN is unequal to itself here while Equals reports
			// it equal.
			return lhs.m_point == rhs.m_point && lhs.m_magnitude == rhs.m_magnitude && lhs.m_polarity == rhs.m_polarity;
		}
		/// <summary>
		/// Computes a hash code for this instance.
		/// </summary>
		/// <returns>32 bit hash value</returns>
		public override int GetHashCode() {
			int hash;
			// XOR-combined fields; a point and magnitude that are swapped produce the same hash.
			hash = m_polarity.GetHashCode();
			hash ^= m_magnitude.GetHashCode();
			hash ^= m_point.GetHashCode();
			return hash;
		}
		/// <summary>
		/// Get a string representation of the value.
		/// </summary>
		/// <returns>A string representation of the value.</returns>
		public override string ToString() {
			return string.Format("{0}, {1}, {2}", Point, Magnitude, Polarity);
		}
		/// <summary>Whether the Ridge is the Default Ridge.</summary>
		public bool IsDefault {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				// Compared with Equals, so NaN fields match the default the same way Equals does.
				ProfileRidge default_ = ProfileRidge.Default;
				return this.Equals(default_);
			}
		}
		/// <summary>Gets or sets the Ridge magnitude.</summary>
		public float Magnitude {
			get {
				return m_magnitude;
			}
			set {
				m_magnitude = value;
			}
		}
		/// <summary>Gets or sets the measured point of the Ridge in the profile.</summary>
		public float Point {
			get {
				return m_point;
			}
			set {
				m_point = value;
			}
		}
		/// <summary>Gets or sets the Ridge polarity.</summary>
		public Polarity Polarity {
			get {
				return m_polarity;
			}
			set {
				m_polarity = value;
			}
		}	
	}
}

using System;
using System.Diagnostics;
using System.Drawing.Design;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace BravaRex {
	/// <summary>
	/// 1-D profile edge characterization
	/// </summary>
	[DebuggerDisplay("Point={Point}, Magnitude={Magnitude}, IsDefault={IsDefault}")]
	public partial struct ProfileEdge {
		private float m_point;
		private float m_magnitude;
		private EdgeTransition m_transition;

		/// <summary>
		/// Initializes a new instance of the ProfileEdge struct.
		/// </summary>
		/// <param name="point">The measured point of the Edge in the profile.</param>
		/// <param name="magnitude">The Edge magnitude.</param>
		/// <param name="transition">The Edge transition.</param>
		public ProfileEdge(float point, float magnitude, EdgeTransition transition) {
			m_point = point;
			m_magnitude = magnitude;
			m_transition = transition;
		}

		/// <summary>
		/// Determines whether the specified ProfileEdge instances are equal.
		/// </summary>
		/// <param name="lhs">The left-hand side ProfileEdge</param>
		/// <param name="rhs">The right-hand side ProfileEdge</param>
		/// <returns>true if the specified ProfileEdge instances are equal</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Equals(ProfileEdge lhs, ProfileEdge rhs) {
			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Determines whether the specified ProfileEdge instances are equal.
		/// </summary>
		/// <param name="other">ProfileEdge to compare to the current ProfileEdge</param>
		/// <returns>true if the specified ProfileEdge instance is equal to the current ProfileEdge, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Equals(ProfileEdge other) {
			// float.Equals treats NaN as equal to NaN, unlike the == operator.
			return m_point.Equals(other.m_point) && m_magnitude.Equals(other.m_magnitude) && m_transition.Equals(other.m_transition);
		}

		/// <summary>
		/// Determines whether the specified ProfileEdge instances are equal.
		/// </summary>
		/// <param name="obj">Object to compare to current object</param>
		/// <returns>true if the specified ProfileEdge instance is equal to the current ProfileEdge, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Equals(object obj) {
			if (null == obj) {
				return false;
			}
			Type otherType = obj.GetType();
			if (this.GetType() != otherType) {
				return false;
			}
			return Equals((ProfileEdge)obj);
		}

		/// <summary>
		/// Determines whether the specified ProfileEdge instances are not equal.
		/// </summary>
		/// <param name="lhs">The left-hand side ProfileEdge</param>
		/// <param name="rhs">The right-hand side ProfileEdge</param>
		/// <returns>true if the specified ProfileEdge instances are not equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator !=(ProfileEdge lhs, ProfileEdge rhs) {
			// Defined through == so the two operators never disagree with each other.
			return !(lhs == rhs);
		}

		/// <summary>
		/// Determines whether the specified ProfileEdge instances are equal.
		/// </summary>
		/// <param name="lhs">The left-hand side ProfileEdge</param>
		/// <param name="rhs">The right-hand side ProfileEdge</param>
		/// <returns>true if the specified ProfileEdge instances are equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator ==(ProfileEdge lhs, ProfileEdge rhs) {
			// Uses float ==, so an edge holding NaN is unequal to itself here while Equals reports
			// it equal.
			return lhs.m_point == rhs.m_point && lhs.m_magnitude == rhs.m_magnitude && lhs.m_transition == rhs.m_transition;
		}
		/// <summary>
		/// Computes a hash code for this instance.
		/// </summary>
		/// <returns>32 bit hash value</returns>
		public override int GetHashCode() {
			int hash;
			// XOR-combined fields; a point and magnitude that are swapped produce the same hash.
			hash = m_transition.GetHashCode();
			hash ^= m_magnitude.GetHashCode();
			hash ^= m_point.GetHashCode();
			return hash;
		}
		/// <summary>
		/// Get a string representation of the value.
		/// </summary>
		/// <returns>A string representation of the value.</returns>
		public override string ToString() {
			return string.Format("{0}, {1}, {2}", Point, Magnitude, Transition);
		}
		/// <summary>Whether the Edge is the Default Edge.</summary>
		public bool IsDefault {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				// Compared with Equals, so an edge with NaN fields matching the default still
				// counts as default.
				ProfileEdge default_ = ProfileEdge.Default;
				return this.Equals(default_);
			}
		}
		/// <summary>Gets or sets the Edge magnitude.</summary>
		public float Magnitude {
			get {
				return m_magnitude;
			}
			set {
				m_magnitude = value;
			}
		}
		/// <summary>Gets or sets the measured point of the Edge in the profile.</summary>
		public float Point {
			get {
				return m_point;
			}
			set {
				m_point = value;
			}
		}
		/// <summary>Gets or sets the Edge transition.</summary>
		public EdgeTransition Transition {
			get {
				return m_transition;
			}
			set {
				m_transition = value;
			}
		}	
	}
}

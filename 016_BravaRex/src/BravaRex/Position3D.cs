using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex {
	/// <summary>
	/// Wrapper for selriren::Position3D.
	/// </summary>
	[DebuggerDisplay("X={X}, Y={Y}, Z={Z}, Phi={Phi}, Theta={Theta}")]
	public partial class Position3D {

		private float m_x;

		private float m_y;

		private float m_z;

		private float m_phi;

		private float m_theta;

		private float m_psi;

		/// <summary>
		/// Initializes a new instance of the Position3D class.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <param name="z">The z.</param>
		/// <param name="phi">The phi.</param>
		/// <param name="theta">The theta.</param>
		/// <param name="psi">The psi.</param>
		public Position3D(float x, float y, float z, float phi, float theta, float psi) {
			m_x = x;
			m_y = y;
			m_z = z;
			m_phi = phi;
			m_theta = theta;
			m_psi = psi;
		}

		/// <summary>
		/// Determines whether the specified Position3D instances are equal.
		/// </summary>
		/// <param name="lhs">The left-hand side Position3D</param>
		/// <param name="rhs">The right-hand side Position3D</param>
		/// <returns>true if the specified Position3D instances are equal</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Equals(Position3D lhs, Position3D rhs) {
			// A null left side equals only a null right side.
			return ((null == lhs) ? (null == rhs) : lhs.Equals(rhs));
		}

		/// <summary>
		/// Determines whether the specified Position3D instances are equal.
		/// </summary>
		/// <param name="other">Position3D to compare to the current Position3D</param>
		/// <returns>true if the specified Position3D instance is equal to the current Position3D, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Equals(Position3D other) {
			if (null == other) {
				return false;
			}
			// All six components must match, including psi, which the debugger display does not
			// show.
			return m_x.Equals(other.m_x) && m_y.Equals(other.m_y) && m_z.Equals(other.m_z) && m_phi.Equals(other.m_phi) && m_theta.Equals(other.m_theta) && m_psi.Equals(other.m_psi);
		}

		/// <summary>
		/// Determines whether the specified Position3D instances are equal.
		/// </summary>
		/// <param name="obj">Object to compare to current object</param>
		/// <returns>true if the specified Position3D instance is equal to the current Position3D, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Equals(object obj) {
			if (null == obj) {
				return false;
			}
			Type otherType = obj.GetType();
			// Exact runtime type match, so a derived instance never equals a base one.
			if (this.GetType() != otherType) {
				return false;
			}
			return Equals((Position3D)obj);
		}
		/// <summary>
		/// Computes a hash code for this instance.
		/// </summary>
		/// <returns>32 bit hash value</returns>
		public override int GetHashCode() {
			// XOR of all components; positions whose components are permutations of each other
			// hash alike.
			int hash = m_x.GetHashCode();
			hash ^= m_y.GetHashCode();
			hash ^= m_z.GetHashCode();
			hash ^= m_phi.GetHashCode();
			hash ^= m_theta.GetHashCode();
			hash ^= m_psi.GetHashCode();
			return hash;
		}
		/// <summary>Wrapper for selriren::position3D.phi.</summary>
		public float Phi {
			set {
				m_phi = value;
			}
		}
		/// <summary>Wrapper for selriren::position3D.psi.</summary>
		public float Psi {
			set {
				m_psi = value;
			}
		}
		/// <summary>Wrapper for selriren::position3D.theta.</summary>
		public float Theta {
			set {
				m_theta = value;
			}
		}
		/// <summary>Wrapper for selriren::position3D.x.</summary>
		public float X {
			set {
				m_x = value;
			}
		}
		/// <summary>Wrapper for selriren::position3D.y.</summary>
		public float Y {
			set {
				m_y = value;
			}
		}
		/// <summary>Wrapper for selriren::position3D.z.</summary>
		public float Z {
			set {
				m_z = value;
			}
		}
		/// <summary>
		/// Copies values only; this class holds no native data, so there is no ownership to
		/// transfer.
		/// </summary>
		public void op_Assign(Position3D rhs) {
			m_x = rhs.m_x;
			m_y = rhs.m_y;
			m_z = rhs.m_z;
			m_phi = rhs.m_phi;
			m_theta = rhs.m_theta;
			m_psi = rhs.m_psi;
		}
	}
}
